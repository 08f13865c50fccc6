// Stand-in for B83's Win32 drag-and-drop helper (B83.Win32.POINT): a screen point.
namespace B83.Win32
{
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
