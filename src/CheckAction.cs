/*
 * Completes a step once the user's gaze has rested on a chosen scene object for a set time. The
 * object is picked through a selector canvas or given as a hash. When Triggered runs, it builds a
 * highlight copy of the object's meshes and switches the object's materials to fade mode. From
 * then on, Update keeps the copy aligned and counts down only while the gaze helper targets the
 * object. When the countdown runs out, Update restores the copied materials, fires the first
 * output, destroys the highlight and deactivates. The object hash and the watch time survive
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using GILES;
using System.Collections;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public class CheckAction : ActionObject, ISerializable
{
	public string canvasSelectorName = "Canvas_selector";
	public string selectedHash = "";
	public GameObjectPreview gop;
	public float timeToWatch = 2;
	public InputField inputTime;

	[SerializeField] private GameObject selectedGO;

	private GameObject canvasSelector;
	/// <summary>
	/// Holds the configured duration captured in Triggered, so timeToWatch can count down and be
	/// reset afterwards.
	/// </summary>
	private float _timeToWatch = 2;
	private bool active = false;

	private Material[] mats;
	private Material[] origMats;
	Material highlightMat;
	GameObject highlightHolder;
	protected SkinnedMeshRenderer[] highlightSkinnedRenderers;

	protected SkinnedMeshRenderer[] existingSkinnedRenderers;

	protected MeshRenderer[] highlightRenderers;

	protected MeshRenderer[] existingRenderers;

	public override void Start()
	{
		base.Start();
		highlightMat = (Material)Resources.Load("SteamVR_HoverHighlightBlue", typeof(Material));
	}

	private bool IsWatching()
	{
		return GazePickupHelper.instance.target == selectedGO;
	}

	/// <summary>
	/// Puts a copy of every skinned and filtered mesh under one new "Highlighter" object, and gives
	/// every material slot the highlight material. Mesh filters without a MeshRenderer are skipped,
	/// which leaves null entries in both renderer arrays; UpdateHighlightRenderers checks for
	/// those.
	/// </summary>
	[NaughtyAttributes.Button()]
	protected virtual void CreateHighlightRenderers()
	{
		existingSkinnedRenderers = selectedGO.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		highlightHolder = new GameObject("Highlighter");
		highlightSkinnedRenderers = new SkinnedMeshRenderer[existingSkinnedRenderers.Length];
		for (int i = 0; i < existingSkinnedRenderers.Length; i++)
		{
			SkinnedMeshRenderer existingRenderer = existingSkinnedRenderers[i];

			SkinnedMeshRenderer renderer = new GameObject("SkinnedHolder")
			{
				transform =
				{
					parent = highlightHolder.transform
				}
			}.AddComponent<SkinnedMeshRenderer>();

			Material[] materials = new Material[existingRenderer.sharedMaterials.Length];
			for (int j = 0; j < materials.Length; j++)
			{
				materials[j] = highlightMat;
			}

			renderer.sharedMaterials = materials;

			renderer.sharedMesh = existingRenderer.sharedMesh;
			renderer.rootBone = existingRenderer.rootBone;
			renderer.updateWhenOffscreen = existingRenderer.updateWhenOffscreen;
			renderer.bones = existingRenderer.bones;

			highlightSkinnedRenderers[i] = renderer;
		}

		MeshFilter[] existingFilters = selectedGO.GetComponentsInChildren<MeshFilter>(true);
		existingRenderers = new MeshRenderer[existingFilters.Length];
		highlightRenderers = new MeshRenderer[existingFilters.Length];
		for (int i = 0; i < existingFilters.Length; i++)
		{
			MeshFilter existingFilter = existingFilters[i];
			MeshRenderer existingRenderer = existingFilter.GetComponent<MeshRenderer>();
			if (existingFilter == null || existingRenderer == null)
			{
				continue;
			}

			GameObject filterChild = new GameObject("FilterHolder")
			{
				transform =
				{
					parent = highlightHolder.transform
				}
			};
			filterChild.AddComponent<MeshFilter>().sharedMesh = existingFilter.sharedMesh;
			MeshRenderer renderer = filterChild.AddComponent<MeshRenderer>();

			Material[] materials = new Material[existingRenderer.sharedMaterials.Length];
			for (int j = 0; j < materials.Length; j++)
			{
				materials[j] = highlightMat;
			}

			renderer.sharedMaterials = materials;

			highlightRenderers[i] = renderer;
			existingRenderers[i] = existingRenderer;

		}

		UpdateHighlightRenderers();
	}

	protected virtual void UpdateHighlightRenderers()
	{
		// Returns early until CreateHighlightRenderers has run and after the holder has been
		// destroyed.
		if (highlightHolder == null)
			return;
		for (int i = 0; i < existingSkinnedRenderers.Length; i++)
		{
			SkinnedMeshRenderer existingRenderer = existingSkinnedRenderers[i];
			SkinnedMeshRenderer renderer = highlightSkinnedRenderers[i];
			if (existingRenderer != null && renderer != null)
			{
				var rendererTransform = renderer.transform;
				var existingTransform = existingRenderer.transform;

				rendererTransform.position = existingTransform.position;
				rendererTransform.rotation = existingTransform.rotation;
				// The holder sits at the scene root, so copying lossyScale into the local scale
				// matches the source's world size.
				rendererTransform.localScale = existingTransform.lossyScale;

				renderer.localBounds = existingRenderer.localBounds;

				// Blend shape weights are copied so that skinned highlights follow the source's
				// current deformation.
				var blendShapes = existingRenderer.sharedMesh.blendShapeCount;
				for (int j = 0; j < blendShapes; j++)
				{
					renderer.SetBlendShapeWeight(j, existingRenderer.GetBlendShapeWeight(j));
				}
			}
		}

		for (int i = 0; i < highlightRenderers.Length; i++)
		{
			MeshRenderer existing = existingRenderers[i];
			MeshRenderer renderer = highlightRenderers[i];
			if (existing != null && renderer != null)
			{
				var rendererTransform = renderer.transform;
				var existingTransform = existing.transform;

				rendererTransform.position = existingTransform.position;
				rendererTransform.rotation = existingTransform.rotation;
				rendererTransform.localScale = existingTransform.lossyScale;
			}
		}
	}

	private void Update()
	{
		base.Update();
		if (!active)
		{
			return;
		}

		// Resolves the object by hash when it is not set, for example after loading.
		if (!selectedGO)
		{
			selectedGO = HashingManager.instance.GetGOFromHash(selectedHash);
		}

		UpdateHighlightRenderers();

		if (IsWatching())
		{
			if(mats == null)
				mats = selectedGO.GetComponentInChildren<MeshRenderer>().materials;
			timeToWatch -= Time.deltaTime;
			// Alpha rises as the countdown runs. With a duration of 2, the value 2 gives 0.25 +
			// |0.75 - 0.75| = 0.25, the value 1 gives 0.625, and the value 0 gives 1.0.
			Macro.SetMaterialAlpha(mats, 0.25f + Mathf.Abs(0.75f - timeToWatch / (_timeToWatch / 0.75f)));
			
			if (timeToWatch <= 0)
			{
				selectedGO.GetComponentInChildren<MeshRenderer>().materials = origMats;
				// The watch time counts down from the full duration again on the next trigger.
				timeToWatch = _timeToWatch;
				TriggerOutput(outPuts[0].name);
				Destroy(highlightHolder);
				active = false;
				return;
			}
		}
	}

	/// <summary>
	/// An empty input sets the time to zero. Commas and dots both become the culture's decimal
	/// separator before parsing. "m:s" counts as minutes and seconds, so "1:30" gives 60 + 30 = 90.
	/// </summary>
	public void InputEnded(string input)
	{
		if (input == "")
		{
			timeToWatch = 0;
			return;
		}
		System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.NumberFormatInfo numberFormatInfo = currentCulture.NumberFormat;
		input = input.Replace(',', numberFormatInfo.CurrencyDecimalSeparator[0]);
		input = input.Replace('.', numberFormatInfo.CurrencyDecimalSeparator[0]);
		inputTime.text = input;
		if (input.Contains(":"))
		{
			var split = input.Split(':');
			timeToWatch = int.Parse(split[0]) * 60;
			timeToWatch += float.Parse(split[1]);
		}
		else timeToWatch = float.Parse(input);
		// The field then shows minutes and seconds with a dot separator; 90 seconds displays as
		// "01:30.00".
		inputTime.text = Mathf.FloorToInt(timeToWatch / 60).ToString("D2") + ":" + (timeToWatch % 60).ToString("00.00").Replace(',','.');
	}
	public override void Triggered(string id)
	{
		base.Triggered(id);
		active = true;
        // Captures the configured duration before counting starts, so Update can restore it when
        // the check completes.
        _timeToWatch = timeToWatch;
        try
		{
			if (!selectedGO)
			{
				selectedGO = HashingManager.instance.GetGOFromHash(selectedHash);
			}
			CreateHighlightRenderers();
			mats = selectedGO.GetComponentInChildren<MeshRenderer>().materials;
			// Copies of the materials are kept so the fade-mode changes can be undone when the
			// check completes.
			origMats = new Material[mats.Length];
			for (int i = 0; i < mats.Length; i++) origMats[i] = new Material(mats[i]);
			Macro.ChangeMaterialsModeToFadeMode(mats);
			Macro.SetMaterialAlpha(mats, 0.25f);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
			active = false;
		}
	}

	public void SetGameObject(GameObject go)
	{
		if (go == null)
			return;
		// Re-initializes an existing preview, or initializes it the first time an asset is set.
		var wasntNull = gop.asset != null;
		gop.asset = go;
		if (!gop.enabled) gop.enabled = true;
		if (wasntNull) gop.ReInitialize();
		else gop.Initialize(false);
		selectedGO = go;
		GetComponentInChildren<ObjectDroppedEvent>().NameText.text = go.name;
	}

	/// <summary>
	/// Keeps an existing hash and uses the new one only if none is stored. It waits at least one
	/// frame end, plus any frames while loading is still under way, before the hash lookup runs.
	/// </summary>
	public IEnumerator SetGameObjectJob(string hash)
	{
		if (selectedHash == "")
			selectedHash = hash;
		yield return new WaitForEndOfFrame();
		while (LoadingManager.instance.isLoading)
		{
			yield return new WaitForEndOfFrame();
		}

		SetGameObject(hash);
	}

	public void SetGameObject(string hash)
	{
		if (hash == "")
			return;
		var wasntNull = gop.asset != null;
		gop.asset = HashingManager.instance.GetGOFromHash(hash);

		if (gop.asset == null)
			return;

		if (!gop.enabled) gop.enabled = true;
		if (wasntNull) gop.ReInitialize();
		else gop.Initialize(false);

		selectedGO = gop.asset;
		GetComponentInChildren<ObjectDroppedEvent>().NameText.text = gop.asset.name;
	}

	public void SetSelectedGO()
	{
		SetGameObject(pb_Selection.activeGameObject);
		canvasSelector.GetComponent<Canvas>().enabled = false;
		GetComponentInParent<Canvas>().enabled = true;
		canvasSelector.GetComponentInChildren<Button>().onClick.RemoveListener(SetSelectedGO);
		pb_Selection.Clear();
	}

	/// <summary>
	/// Hides this action's canvas and shows the selector canvas, whose button calls SetSelectedGO.
	/// SetSelectedGO reverses this and removes the listener, so later clicks do not call it again.
	/// </summary>
	public void TriggerSelection()
	{
		if (!canvasSelector) canvasSelector = // get the game object from the canvas
			GameObject.Find(canvasSelectorName);
		if (!canvasSelector)
		{
			Debug.LogError(canvasSelectorName + " not found!");
			return;
		}

		GetComponentInParent<Canvas>().enabled = false;
		canvasSelector.GetComponentInChildren<Button>().onClick.AddListener(SetSelectedGO);
		canvasSelector.GetComponent<Canvas>().enabled = true;
		pb_MonoBehaviourSingleton<pb_SelectionHandle>.instance.SetTool(Tool.None);
	}

	[CanBeNull]
	public GameObject GetGameObject()
	{
		if (selectedGO == null)
			SetGameObject(selectedHash);
		return selectedGO;
	}

	public CheckAction(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		selectedGO = (GameObject) info.GetValue("selectedGO", typeof(GameObject));
		// The hash and watch time are looked up by enumerating the entries, so data without them
		// still loads.
		SerializationInfoEnumerator en = info.GetEnumerator();
		while (en.MoveNext())
		{
			SerializationEntry entry = en.Current;
			if (entry.Name == "selectedGOHash")
			{
				selectedHash = info.GetString("selectedGOHash");
				return;
			}

			if (entry.Name == "timeToWatch")
			{
				timeToWatch = info.GetSingle("timeToWatch");
			}

		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("selectedGO", selectedGO, typeof(GameObject));
		info.AddValue("timeToWatch", timeToWatch, typeof(float));
		try
		{
			// The hash is written only when the selected object has a HashHolder. If that lookup
			// throws, for example because nothing is selected, the entry is left out.
			info.AddValue("selectedGOHash", selectedGO.GetComponent<HashHolder>().Hash, typeof(string));
		}
		catch (Exception)
		{
		}
	}
}
