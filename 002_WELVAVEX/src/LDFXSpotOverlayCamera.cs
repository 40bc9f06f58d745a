/*
 * Draws chosen objects through a second camera over the main view. Adding a subject moves objects
 * picked by a search option into the overlay layer and stores each one's old layer, grouped by
 * layer, in a SubjectProperty; removing or clearing writes those layers back. LateUpdate creates
 * the camera on demand and can copy the main camera's pose, field of view and the subject mask.
 * The derived class also shows a dark screen mask while subjects are shown, and on clear it fades
 * the mask out on a timer before restoring layers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FXSpotOverlayCamera : MonoBehaviour
{
    /// <summary>
    /// When true, LateUpdate copies culling mask, field of view, position and rotation from
    /// Camera.main each frame.
    /// </summary>
    public bool bUpdateFromMainCamera = false;
    protected Camera kRenderCamera = null;
    //When the transform of render is different from Main, apply this.

    public LayerMask tSubjectLayers = -1;
    public int iOverlayDepth = 2;
    /// <summary>
    /// Layer that AddSubject moves subject objects into; RemoveSubject later puts back the layers
    /// recorded in SubjectProperty.
    /// </summary>
    protected int iOverlayLayer = 30;

    /// <summary>
    /// Chooses what AddSubject moves: the owner alone, its direct children without the owner, or
    /// the owner with its descendants.
    /// </summary>
    public enum LayerSearchOption
    {
        Type_SubjectOnly,
        Type_ImmediateChilds,
        Type_MostLowerChilds
    }

    /// <summary>
    /// Records, for one owner, the layer the owner had and the moved objects keyed by their
    /// original layer, so each can be put back where it was.
    /// </summary>
    public class SubjectProperty
    {
        public LayerSearchOption enSearchOption;

        public int iSubjectOwnerLayer;
        public GameObject kSubjectOwner;

        public Dictionary<int, List<GameObject>> dicChildSubjects = new Dictionary<int, List<GameObject>>();

        public SubjectProperty(GameObject _kSubjectOwner, int _iSubjectOwnerLayer)
        {
            kSubjectOwner = _kSubjectOwner;
            iSubjectOwnerLayer = _iSubjectOwnerLayer;
        }

        public void AddChildSubject(GameObject kSubject, int iSubjectLayer)
        {
            List<GameObject> kList = null;

            // Groups objects by their old layer; for example, children on layers 0, 0 and 8 give
            // key 0 with two objects and key 8 with one.
            if (!dicChildSubjects.TryGetValue(iSubjectLayer, out kList))
            {
                kList = new List<GameObject>();

                dicChildSubjects.Add(iSubjectLayer, kList);
            }

            kList.Add(kSubject);
        }

        public int[] GetSubjectLayersToArray()
        {
            List<int> kList = new List<int>();

            // Copies the recorded original layers into a new array.
            IDictionaryEnumerator iterator = dicChildSubjects.GetEnumerator();

            while (iterator.MoveNext())
            {
                kList.Add(System.Convert.ToInt32(iterator.Key));
            }

            return kList.ToArray();
        }

        public GameObject[] GetSubjectsByLayerToArray(int iSubjectLayer)
        {
            List<GameObject> kList = null;

            // Returns null for a layer with no entry; RemoveSubject only asks for keys taken from
            // GetSubjectLayersToArray, so it gets a list there.
            if (!dicChildSubjects.TryGetValue(iSubjectLayer, out kList))
                return null;

            return kList.ToArray();
        }

        public void ClearSubjects()
        {
            IDictionaryEnumerator iterator = dicChildSubjects.GetEnumerator();

            while (iterator.MoveNext())
            {
                List<GameObject> kList = iterator.Value as List<GameObject>;

                if (kList == null || kList.Count <= 0)
                    continue;

                kList.Clear();
            }

            dicChildSubjects.Clear();
        }
    }

    /// <summary>
    /// Maps each subject owner to its saved layers; an owner appears at most once because
    /// AddSubject removes an existing entry first.
    /// </summary>
    protected Dictionary<GameObject, SubjectProperty> dicSubjectLayers = new Dictionary<GameObject, SubjectProperty>();

    /// <summary>
    /// Runs after Update, so the main camera's movement for this frame is already applied when its
    /// pose is copied; with ExecuteInEditMode it also runs in the editor.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (!enabled)
            return;

        if (kRenderCamera == null)
        {
            // The camera is built lazily here; if Camera.main is missing, nothing more happens
            // that frame.
            kRenderCamera = CreateOverlayCamera();
        }

        Camera kMainCamera = Camera.main;

        if (kMainCamera == null || kRenderCamera == null)
            return;

        if (bUpdateFromMainCamera)
        {
            kRenderCamera.cullingMask = tSubjectLayers.value;
            kRenderCamera.fieldOfView = kMainCamera.fieldOfView;
            kRenderCamera.transform.position = kMainCamera.transform.position;
            kRenderCamera.transform.rotation = kMainCamera.transform.rotation;
        }
    }

    public virtual Camera GetRenderCamera()
    {
        return kRenderCamera;
    }

    public virtual void OnDestroy()
    {
        // The camera lives on its own root object, so it is destroyed explicitly;
        // ClearMostSubjects is virtual, so the derived class's timer-based version runs here.
        if (kRenderCamera != null)
            DestroyImmediate(kRenderCamera.gameObject);

        ClearMostSubjects();
    }

    //The OverlayCamera can update the render transformation from main camera, or you can customize it.
    public virtual void SetUpdateTransformFromMain(bool bUpdateFromMain)
    {
        bUpdateFromMainCamera = bUpdateFromMain;
    }

    public virtual Camera CreateOverlayCamera()
    {
        if (kRenderCamera == null)
        {
            // The instance id makes the camera object's name unique per overlay component; the
            // DontSave flag below keeps that runtime camera out of saved scenes.
            GameObject kRenderObject = new GameObject("Camera_FXSpotOverlay" + GetInstanceID(), typeof(Camera));

            kRenderCamera = kRenderObject.camera;
            kRenderCamera.enabled = true;
            kRenderCamera.depth = iOverlayDepth;
            // Clearing only depth keeps the image drawn by lower-depth cameras, so subjects are
            // drawn over it; iOverlayDepth 2 orders it after cameras with lower depth.
            kRenderCamera.clearFlags = CameraClearFlags.Depth;
            kRenderCamera.cullingMask = tSubjectLayers.value;

            kRenderCamera.transform.position = transform.position;
            kRenderCamera.transform.rotation = transform.rotation;

            // Don't make the camera a child, otherwise it will follow the rotation of the parent.
            kRenderObject.hideFlags = HideFlags.DontSave;
        }

        return kRenderCamera;
    }


    /// <summary>
    /// Type_ImmediateChilds leaves out the owner, while Type_MostLowerChilds includes it because
    /// GetComponentsInChildren returns the owner's own Transform too; that call skips inactive
    /// descendants. An option matching none of the branches gives an empty array.
    /// </summary>
    public static GameObject[] GetSearchObjectsByOption(GameObject kSubjectOwner, LayerSearchOption enSearchOption)
    {
        List<GameObject> kObjectList = new List<GameObject>();

        if (enSearchOption == LayerSearchOption.Type_SubjectOnly)
        {
            kObjectList.Add(kSubjectOwner);
        }
        else if (enSearchOption == LayerSearchOption.Type_ImmediateChilds)
        {
            for (int i = 0; i < kSubjectOwner.transform.childCount; ++i)
            {
                Transform kChild = kSubjectOwner.transform.GetChild(i);

                if (kChild == null)
                    continue;

                kObjectList.Add(kChild.gameObject);
            }
        }
        else if (enSearchOption == LayerSearchOption.Type_MostLowerChilds)
        {
            Transform[] akChilds = kSubjectOwner.GetComponentsInChildren<Transform>();

            foreach (Transform kChild in akChilds)
            {
                if (kChild == null)
                    continue;

                kObjectList.Add(kChild.gameObject);
            }
        }

        return kObjectList.ToArray();

    }

    public virtual void AddSubject(GameObject kSubject, LayerSearchOption enSearchOption = LayerSearchOption.Type_ImmediateChilds)
    {
        // Restoring the existing entry first means the layers saved below are the real ones, not
        // the overlay layer set by the earlier call.
        if (dicSubjectLayers.ContainsKey(kSubject))
        {
            //Duplicated.
            RemoveSubject(kSubject, true);
        }

        // The owner's own layer is saved even when the search option does not move the owner.
        SubjectProperty kSubjectProperty = new SubjectProperty(kSubject, kSubject.layer);

        if (kSubjectProperty == null)
            return;

        dicSubjectLayers.Add(kSubject, kSubjectProperty);

        GameObject[] akObjects = GetSearchObjectsByOption(kSubject, enSearchOption);

        foreach (GameObject kChild in akObjects)
        {
            if (kChild == null)
                continue;

            kSubjectProperty.AddChildSubject(kChild, kChild.layer);

            kChild.layer = iOverlayLayer;
        }

    }

    public virtual void RemoveSubject(GameObject kSubject, bool bRemoveInDic)
    {
        SubjectProperty kSubjectProperty = null;

        if (!dicSubjectLayers.TryGetValue(kSubject, out kSubjectProperty))
            return;

        // A destroyed owner compares equal to null in Unity, so its layer is skipped while its
        // surviving children are still restored.
        if (kSubject != null)
            kSubject.layer = kSubjectProperty.iSubjectOwnerLayer;

        int[] aLayers = kSubjectProperty.GetSubjectLayersToArray();

        foreach (int iLayer in aLayers)
        {
            GameObject[] aoSubjects = kSubjectProperty.GetSubjectsByLayerToArray(iLayer);

            foreach (GameObject kChild in aoSubjects)
            {
                if (kChild != null)
                    kChild.layer = iLayer;
            }
        }

        kSubjectProperty.ClearSubjects();

        // ClearMostSubjects passes false because it is enumerating dicSubjectLayers, and it clears
        // the whole dictionary once the loop ends.
        if (bRemoveInDic)
            dicSubjectLayers.Remove(kSubject);
    }

    public virtual void ClearMostSubjects()
    {
        IDictionaryEnumerator iterator = dicSubjectLayers.GetEnumerator();

        while (iterator.MoveNext())
        {
            SubjectProperty kSubjectProperty = iterator.Value as SubjectProperty;

            if (kSubjectProperty == null)
                continue;

            if (kSubjectProperty.kSubjectOwner == null)
                continue;

            RemoveSubject(kSubjectProperty.kSubjectOwner, false);
        }

        dicSubjectLayers.Clear();
    }
}

/// <summary>
/// Changes ClearMostSubjects so layers come back only after the screen mask has faded, and tints
/// LDPawn subjects while they are shown.
/// </summary>
public class LDFXSpotOverlayCamera : FXSpotOverlayCamera
{
    public GameObject kScreenMask = null;

    /// <summary>
    /// Real-time start of the current fade, set when ClearMostSubjects starts the timer and reset
    /// to zero by AddSubject.
    /// </summary>
    protected float fSinceStart = 0f;
    /// <summary>
    /// Fade length in seconds; FadeInScreenMask divides elapsed real time by it.
    /// </summary>
    public float fDissolveTime = 0.3f;

    public bool bInitWithScreenMask = true;

    /// <summary>
    /// Timer key shared by CreateTimer and each GetModulateLayer lookup, so every place finds and
    /// removes the same fade timer.
    /// </summary>
    public static string strFadeInScreenMaskKey = "Notify_FadeInScreenMask";

    public float fFirstDirectionAlpha
    {
        get
        {
            // 100/255, about 0.39: the mask's alpha when a subject is added and its upper bound
            // during the fade.
            return 100f / 255f;
        }
    }

    public override Camera CreateOverlayCamera()
    {
        // Base only builds a camera if none exists; the component check below limits animation and
        // mask setup to once per camera.
        base.CreateOverlayCamera();

        if (kRenderCamera.gameObject.GetComponent<LDCameraAnimation>() == null)
        {
            kRenderCamera.gameObject.AddComponent<LDCameraAnimation>();

            if (bInitWithScreenMask)
            {
                kScreenMask = ResourceManager.LoadPrefap("UI/Common/ScreenDirectionMask");

                if (kScreenMask != null)
                {
                    // Attaches the mask to the game's camera-controller camera, 0.45 along its
                    // local forward axis, so it covers the view; without a game state it stays
                    // where it was loaded.
                    APP_STATE_GAME GameState = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>();

                    if (GameState != null)
                    {
                        kScreenMask.transform.parent = GameState.GB.CameraController.camera.transform;
                        kScreenMask.transform.localScale = Vector3.one;
                        kScreenMask.transform.localPosition = new Vector3(0f, 0f, 0.45f);
                        kScreenMask.transform.localRotation = Quaternion.identity;
                    }

                    // HideAndDontSave hides the mask in the hierarchy and keeps it out of saved
                    // scenes.
                    kScreenMask.hideFlags = HideFlags.HideAndDontSave;
                }
            }
        }

        // A fade still pending when this runs is stopped, and layers are restored at once instead
        // of waiting for it.
        ModulateLayer kDissolveModulateLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, strFadeInScreenMaskKey);

        if (kDissolveModulateLayer != null)
        {
            kDissolveModulateLayer.Remove();

            base.ClearMostSubjects();
        }


        return kRenderCamera;
    }

    public override void AddSubject(GameObject kSubject, LayerSearchOption enSearchOption = LayerSearchOption.Type_ImmediateChilds)
    {
        // Base restores any existing entry for this owner first, and through the virtual
        // RemoveSubject that also runs this class's pawn reset before the new tint below.
        base.AddSubject(kSubject, enSearchOption);

        // Each add shows the mask at the starting alpha, even if a fade had already lowered it.
        SetScreenMaskAlpha(fFirstDirectionAlpha);

        if (kScreenMask != null)
        {
            kScreenMask.SetActive(true);
        }

        fSinceStart = 0f;

        //Prevent mutiple timer.
        ModulateLayer kDissolveModulateLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, strFadeInScreenMaskKey);

        // A pending fade would later call base.ClearMostSubjects and pull this new subject back
        // out of the overlay, so it is cancelled here.
        if (kDissolveModulateLayer != null)
        {
            kDissolveModulateLayer.Remove();
        }

        LDPawn kLDPawn = kSubject.GetComponent<LDPawn>();

        // Only pawns with a player controller are brightened to 0.7 and have their direction
        // status set, the latter only when GetDirectionOwnerStatus reports false.
        if (kLDPawn != null && kLDPawn.kLDPlayerController != null)
        {
            kLDPawn.SetMaterialBrightness(0.7f);

            if(!kLDPawn.kLDPlayerController.GetDirectionOwnerStatus())
                kLDPawn.kLDPlayerController.SetDirectionStatus(true, false);
        }

    }

    public override void RemoveSubject(GameObject kSubject, bool bRemoveInDic)
    {
        // The pawn reset below runs on every call, including the ones made by
        // base.ClearMostSubjects for each owner and by AddSubject for a duplicate.
        base.RemoveSubject(kSubject, bRemoveInDic);

        LDPawn kLDPawn = kSubject.GetComponent<LDPawn>();

        if (kLDPawn != null)
        {
            // Any pawn gets -1 passed to SetMaterialBrightness; the direction status is set to
            // false only when a controller exists.
            kLDPawn.SetMaterialBrightness(-1f);
            if (kLDPawn.kLDPlayerController != null)
                kLDPawn.kLDPlayerController.SetDirectionStatus(false, false);
        }
        
    }

    public override void ClearMostSubjects()
    {
        // Layers are not restored here: it records the start time and starts a timer that runs
        // FadeInScreenMask, which restores them when the fade ends. Real time is used, so
        // Time.timeScale does not stretch the fade.
        fSinceStart = Time.realtimeSinceStartup;

        // Both the GameManager singleton and its timeModulator must exist before the timer can be
        // registered.
        if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.timeModulator != null)
        {
            Singleton<GameManager>.instance.timeModulator.CreateTimer(FadeInScreenMask, strFadeInScreenMaskKey, 0.001f, true, false);
        }
    }

    public virtual void FadeInScreenMask(string strTimerKey)
    {
        // Ratio of elapsed real time to fDissolveTime, clamped to 0..1.
        float fTimeRatio = Mathf.Clamp01(1f / fDissolveTime * (Time.realtimeSinceStartup - fSinceStart));

        // At the end, the timer removes itself by key, hides the mask and restores all subject
        // layers through the base version.
        if (fTimeRatio >= 1f)
        {
            ModulateLayer kDissolveModulateLayer = Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, strFadeInScreenMaskKey);

            if (kDissolveModulateLayer != null)
            {
                kDissolveModulateLayer.Remove();
            }

            if (kScreenMask != null)
                kScreenMask.SetActive(false);

            base.ClearMostSubjects();
        }

        // Example with fDissolveTime 0.3: after 0.15 s the ratio is 0.5 and alpha stays at about
        // 0.39; after 0.24 s the ratio is 0.8 and alpha is 0.2; at 0.3 s it reaches 0. Alpha holds
        // until 1 minus the ratio falls under 0.39, about 0.18 s in.
        SetScreenMaskAlpha(Mathf.Min(1f - fTimeRatio , fFirstDirectionAlpha));
    }

    public virtual void SetScreenMaskAlpha(float fAlpha)
    {
        if (kScreenMask != null)
        {
            Renderer kMaskRenderer = kScreenMask.GetComponent<Renderer>();

            if (kMaskRenderer != null)
            {
                // Renderer.material gives the mask its own material instance; the black
                // "_TintColor" carries the darkness only through its alpha.
                kMaskRenderer.material.SetColor("_TintColor", new Color(0, 0, 0, fAlpha));
            }
        }
    }

    public virtual LDCameraAnimation GetCameraAnimation()
    {
        // Null until CreateOverlayCamera has run.
        if (kRenderCamera == null)
            return null;

        return kRenderCamera.GetComponent<LDCameraAnimation>();
    }

    public override void SetUpdateTransformFromMain(bool bUpdateFromMain)
    {
        bUpdateFromMainCamera = bUpdateFromMain;

        LDCameraAnimation kCameraAnimation = GetCameraAnimation();

        if (kCameraAnimation != null)
        {
            // The animation component is enabled only while the camera is not copying the main
            // camera's pose in LateUpdate.
            kCameraAnimation.enabled = !bUpdateFromMain;
        }
    }
}
