using System;

/// <summary>
/// A link from an output endpoint id to an input endpoint id.
/// </summary>
[Serializable]
public class Connection
{
    public string fromId;
    public string toId;
}
