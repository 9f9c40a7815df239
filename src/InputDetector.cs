using System.Collections.Generic;
using UnityEngine;

public class InputDetector : MonoBehaviour
{
    private int layerMask;

    private static InputDetector instance;

	
	/*
	 * Hotspot that is always used when the pointer is not over the GUI
	 */
	public InteractionHotspot screenHotspot;

	private List<InteractionHotspot> hoverHotspots;

    private List<AInputDetector> detectors;

    /// <summary>
    /// Adding a new input type means adding its detector here; Update polls only this list.
    /// </summary>
    private void CreateDetectors()
	{
        detectors = new List<AInputDetector>();
        detectors.Add(new ScrollDetector());
    }

    private void Awake()
    {
        instance = this;
        this.CustomAwake();
    }

    public static InputDetector Get() // static Get() method you can call from anywhere, looks nicer
	{
        if (instance == null) // if our value is not set...
        {
            instance = FindObjectOfType<InputDetector>(); // then try to find an instance of that Manager class in the game scene...
        }

        if (instance == null) // and if none is found,...
        {
            GameObject gameController = new GameObject(); // create new game object in Scene window with your Manager() class attached
            gameController.name = "InputDetector"; // give it neat name
            instance = gameController.AddComponent<InputDetector>();
        }

        return instance; // return either found or created instance 
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void CustomAwake()
    {
        layerMask = LayerMask.NameToLayer("Interaction");

        CreateDetectors();
    }

    private List<InteractionHotspot> FindHotspots(Vector2 position)
    {
        List<InteractionHotspot> found = new List<InteractionHotspot>();
        // Checks the mouse pointer only, matching the mouse position used in Update.
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            found.AddNonNull(oPhysics.ScreenRaycast2D<InteractionHotspot>(position, oPhysics.Condition.LOWEST_Z, layerMask));
            found.AddNonNull(screenHotspot);
        }
        else
        {
            found.AddNonNull(oPhysics.GraphicsRaycast<InteractionHotspot>(position, layerMask));
        }
        return found;
    }

    private void Update()
    {
        // Hotspots are looked up every frame, before detection, so results go to whatever is under
        // the pointer now.
        hoverHotspots = FindHotspots(Input.mousePosition);

        if (detectors == null)
        {
            Debug.LogError("InputDetectors.detectors == null!");
            return;
        }


        foreach (AInputDetector detector in detectors)
        {
            detector.Update();
            if (detector.IsDetected())
            {
                HandleDetectorResults(detector);
            }
        }
    }

    /// <summary>
    /// Results go only to the first hotspot, in raycast order, that has a matching event; the rest
    /// are skipped.
    /// </summary>
    private bool HandleDetectorResults(AInputDetector detector)
    {
        bool found = false;
        foreach (InteractionHotspot hotspot in hoverHotspots)
        {
            foreach (InputHotspotEvent inputEvent in hotspot.input)
            {
                if (inputEvent.type == detector.type)
                {
                    if (detector.IsStart())
                    {
                        inputEvent.OnStart(detector.result);
                    } else if (detector.IsUpdate())
                    {
                        inputEvent.OnUpdate(detector.result);
                    }
                    else
                    {
                        inputEvent.OnEnd(detector.result);
                    }
                    // Reset clears the result, so other matching events on the same hotspot get a
                    // null result.
                    detector.Reset();
                    found = true;
                }
            }
            if (found)
            {
                return found;
            }
        }
        return found;    
    }
}
