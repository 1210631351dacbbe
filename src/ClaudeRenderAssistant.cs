using System.Collections;
using UnityEngine;
using System.IO;
using UnityEngine.EventSystems;

public class ClaudeRenderAssistant : MonoSingleton<ClaudeRenderAssistant>
{
    public Camera myRenderCam;

    public RenderTexture myRenderTexture;

    public LayerMask RenderLightingLayerMask;

    [Tooltip("For dev feedback only, do not edit")]
    public float currentYOffset;

    [Tooltip("For dev feedback only, do not edit")]
    public float currentXRotation;

    public FloatValueConverter ClaudeRotationData;

    bool Active = false;

    public GameObject CurrentRenderObject;

    public GameObject CurrentClaudeGo
    {
        get;
        private set;
    }

    public Transform CurrentClaudeTransform { get; private set; }

    [Tooltip("change size of all objects in the render-to-texture, Warning may degrade quality! you might really want 'customScaleRequest' in ClaudeRenderRequester component")]
    public float globalScalar = 1f;

    float yRotation;

    float _rotationInputValue;

    bool _receivingRotationInput;

    int saveIndex = 0;

    public enum RenderSize
    {
        noChange = -1,
        small = 256,
        large = 512,
        huge = 1024,
    }

    public RenderSize defaultRenderSize = RenderSize.large;

    int renderTextureSize = 256;
    public string CurrentClaudeID;

    string objToDisableName;

    void Start()
    {
        yRotation = 0f;

        if (!myRenderCam)
        {
            myRenderCam = GetComponentInChildren<Camera>();
        }

        if (!myRenderTexture && myRenderCam)
        {
            myRenderTexture = new RenderTexture(renderTextureSize, renderTextureSize, 24, RenderTextureFormat.ARGB32);

            myRenderCam.targetTexture = myRenderTexture;
        }

        Active = false;

        myRenderCam.enabled = false;

        ClaudeRotationData.StartDecay();
    }

    void Update()
    {
        if (CurrentClaudeTransform)
        {
            // world space rotate around the Y axis (global up), 
            
            CurrentClaudeTransform.Rotate(Vector3.up, ClaudeRotationData.GetValue(_receivingRotationInput ? _rotationInputValue : Time.deltaTime));
        }

        _rotationInputValue = 0f; // in deltaTose5CurveMod, input via delegates/eventhandlers happens after update(), 
        // so this gives us a chance to reset input to zero, which makes the delta pos values unnecessary...LEAVING AS IS FOR NOW
    }

    public void EnableRenderCam(bool yesNo, bool freeAll = false)
    {
        Active = yesNo;

        myRenderCam.enabled = yesNo;

        if (freeAll)
        {
            ClearFreeDisableRenderCam();
        }

        SetupLighting();
    }

    void SetupLighting()
    {
        if (CurrentRenderObject)
        {
            var lightsInRenderObjHierarchy = CurrentRenderObject.transform.parent.gameObject.GetComponentsInChildren<Light>();

            foreach (var light in lightsInRenderObjHierarchy)
            {
                light.cullingMask = RenderLightingLayerMask;
            }
        }
    }

    void ClearFreeDisableRenderCam()
    {
        if (CurrentRenderObject)
        {
            Destroy(CurrentRenderObject);

            CurrentRenderObject = null;
        }

        if (myRenderTexture)
        {
            Destroy(myRenderTexture);

            myRenderTexture = null;
        }
    }

    public RenderTexture GetRenderTextureReference()
    {
        return myRenderTexture;
    }

    public void SaveTextureFile(string name = "StyleScreenShot")
    {
        if (myRenderTexture == null)
        {
            Log.Message("save render texture screenshot.... Render Texture is not setup. quitting");

            return;
        }

        var bytes = toTexture2D(myRenderTexture).EncodeToPNG();
        var nameWithPath = Application.dataPath + "/screenshots/" + name;

        File.WriteAllBytes(nameWithPath, bytes);

        Log.Message("save render texture screenshot.... saved to.... " + nameWithPath);

        saveIndex++;
    }

    Texture2D toTexture2D(RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGBA32, false);
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        return tex;
    }

    public GameObject ChangeRenderObject(string currentClaudeId, GameObject newPrefab, bool playUiIdle , RenderSize sz = RenderSize.noChange,
        float yOffset = 0f, float xAngle = 0f, float scaleMult = 1f, string disableObjName = null, bool useInstantiated = false)
    {
        if (!newPrefab)
        {
            Log.Error("Cannot change render object, with a null object, ignoring.");
            return null;
        }

        if (CurrentRenderObject && CurrentRenderObject != newPrefab)
        {
            ClaudeRenderRequester.RequestClaudeDelete(CurrentRenderObject);

            CurrentRenderObject = null;
        }

        CurrentClaudeID = currentClaudeId;

        if (newPrefab)
        {
            if (useInstantiated)
            {
                CurrentClaudeGo = newPrefab;
            }
            else
            {
                CurrentClaudeGo = Instantiate(newPrefab);

                ClaudeRenderRequester.RegisterClaudeRenderer(currentClaudeId, CurrentClaudeGo);

                Debug.Log("[ClaudeRenderAssistant] Instantiate(newPrefab)");
            }

            if (CurrentClaudeGo)
            {
                CurrentClaudeTransform = CurrentClaudeGo.transform;

                currentYOffset = yOffset;

                currentXRotation = xAngle;

                CurrentClaudeTransform.SetParent(transform);

                CurrentClaudeTransform.localPosition = new Vector3(0, currentYOffset, 0);

                CurrentClaudeTransform.localRotation = Quaternion.Euler(currentXRotation, 0, 0);

                CurrentClaudeTransform.localScale = (Vector3.one * globalScalar) * scaleMult;

                CurrentClaudeGo.SetLayerRecursively(transform.gameObject.layer);

                yRotation = 0f;

                CurrentRenderObject = CurrentClaudeGo;

                var disableClaude3dObjRenderers = CurrentClaudeGo.GetComponentsInChildren<Claude3d>();

                foreach (var claude3d in disableClaude3dObjRenderers)
                {
                    if (claude3d)
                    {
                        claude3d.EnableMyShadow(false);

                        if(claude3d.MyClaudeHolder != null) claude3d.MyClaudeHolder.tag = "Untagged";
                    }
                }

                if (playUiIdle)
                {
                    MonoService<ClaudeStateController>.Instance.SetCloudClaudeUI(CurrentClaudeGo);
                }

                if (sz != RenderSize.noChange)
                {
                    RequestRenderSizeChange(sz);
                }
                else
                {
                    if (!myRenderTexture)
                    {
                        RequestRenderSizeChange(defaultRenderSize);
                    }
                }


                var materialReplacers = CurrentClaudeGo.GetComponentsInChildren<MaterialReplacer>();

                if (materialReplacers.Length > 0)
                {
                    for (int i = 0; i < materialReplacers.Length; i++)
                    {
                        materialReplacers[i].ReplaceMaterials();
                    }
                }

                objToDisableName = disableObjName;

                StartCoroutine(SetupLightingDelayed());
                
                return CurrentClaudeGo;
            }
        }

        CurrentClaudeTransform = null;

        return null;
    }

    IEnumerator SetupLightingDelayed()
    {
        yield return null;

        yield return null;

        SetupLighting();

        DisableRequestedChild();
    }

    void DisableRequestedChild()
    {
        if (!string.IsNullOrEmpty(objToDisableName))
        {
            for (int i = 2; i > 0; i--) // I dont know why wings are added twice ... might be cloud repair? anyway, disable twice.
            {
                var child = CurrentClaudeGo.transform.FindDeep(objToDisableName);

                if (child)
                {
                    var spriteRenderer = child.GetComponent<SpriteRenderer>();

                    if (spriteRenderer != null)
                    {
                        spriteRenderer.enabled = false;
                    }

                    child.name = child.name + "_off";

                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    public void RequestRenderSizeChange(RenderSize sz)
    {
        if (sz == RenderSize.noChange)
        {
            return;
        }

        if (myRenderTexture && myRenderTexture.width == (int)sz)
        {
            return;
        }

        var size = (int)sz;

        if (size != renderTextureSize || !myRenderTexture)
        {
            renderTextureSize = size;

            myRenderTexture = null;

            myRenderTexture = new RenderTexture(renderTextureSize, renderTextureSize, 24, RenderTextureFormat.ARGB32);

            myRenderCam.targetTexture = myRenderTexture;
        }
    }

    public void HandleDragStart(PointerEventData data)
    {
        _receivingRotationInput = true;

        if (CurrentClaudeGo)
        {
            ClaudeRotationData.StopDecay();

            _rotationInputValue = -data.delta.x;
        }
    }

    public void HandleDragEnd(PointerEventData data)
    {
        _receivingRotationInput = false;

        if (CurrentClaudeGo)
        {
            ClaudeRotationData.StartDecay();

            _rotationInputValue = -data.delta.x;
        }
    }

    public void HandleDrag(PointerEventData data)
    {
        _receivingRotationInput = true;

        if (CurrentClaudeGo)
        {
            _rotationInputValue = -data.delta.x;
        }
    }
}
