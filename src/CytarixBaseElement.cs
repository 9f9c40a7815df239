/*
 * Base for components that give a GameObject three looks (normal, highlight and shadow), applied
 * in every play-mode frame from the static mode and enable flag on CytarixManager. In the editor,
 * selecting the object or resetting the component runs OnInitialize once, and a serialized flag
 * remembers that it ran, so any references a subclass stores in serialized fields at that point
 * are the ones play mode uses.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class CytarixBaseElement : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    bool baseElementInitialized = false;
    bool cytarixRenderingEnabled = false;

    public abstract void OnHighlightRendering();
    public abstract void OnShadowRendering();
    public abstract void OnNormalRendering();

    public abstract void OnInitialize();
    public abstract void OnDestroying();

    public virtual void Awake()
    {
    }

    void Start()
    {
        if (!Application.isPlaying && Application.isEditor)
        {
            baseElementInitialized = false;
            OnDrawGizmosSelected();
        }
    }

    private void Reset()
    {
        baseElementInitialized = false;
        OnDrawGizmosSelected();
    }

    void OnDestroy()
    {
        OnDestroying();
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            // Any change of the manager flag, on or off, first restores the normal look, so
            // switching the effect off leaves the element in its normal state.
            if (this.cytarixRenderingEnabled != CytarixManager.cytarixRenderingEnabled)
            {
                this.OnNormalRendering();
            }
            cytarixRenderingEnabled = CytarixManager.cytarixRenderingEnabled;
            if (!cytarixRenderingEnabled)
            {
                return;
            }
            switch (CytarixManager.mode)
            {
                case CytarixMode.NORMAL:
                    OnNormalRendering();
                    break;
                case CytarixMode.HIGHLIGHT:
                    OnHighlightRendering();
                    break;
                case CytarixMode.SHADOW:
                    OnShadowRendering();
                    break;
            }

        }
    }

    void OnDrawGizmosSelected()
    {
        if (!baseElementInitialized)
        {
            baseElementInitialized = true;
            OnInitialize();
        }
    }


}
