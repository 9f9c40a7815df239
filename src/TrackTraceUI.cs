/*
 * Runs the laptop's track-and-trace map. It keeps TEU counts per location and product priority,
 * shown through ProductCounter fields, and spawns a ShipmentPathTracer for each departing shipment
 * leg. Spawned shipments add to the port counts. Tracers then call OnPickup and OnDelivery, which
 * subtract at the leg's origin and add at its destination. Update drops finished tracers after
 * making them report any pickup or delivery still owed. Open and Close change only visibility,
 * input and logged events, not counting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrackTraceUI : SingletonBehaviour<TrackTraceUI>
{
    [Header("State")]
    [ReadOnly] public bool isOpened = false;

    /// <summary>
    /// Counts are in TEU; in AddTEU, Product1, 2 and 3 correspond to high, medium and low priority.
    /// </summary>
    [ReadOnly] public int portProduct1Count;
    [ReadOnly] public int portProduct2Count;
    [ReadOnly] public int portProduct3Count;

    [ReadOnly] public int northProduct1Count;
    [ReadOnly] public int northProduct2Count;
    [ReadOnly] public int northProduct3Count;

    [ReadOnly] public int southProduct1Count;
    [ReadOnly] public int southProduct2Count;
    [ReadOnly] public int southProduct3Count;

    /// <summary>
    /// Tracers are added on departure and removed in Update once finished.
    /// </summary>
    List<ShipmentPathTracer> tracers = new List<ShipmentPathTracer>();

    [Header("References")]
    public CanvasGroup[] canvasGroups;
    public GameObject laptopOnDesk;
    public Transform trackTracersContainer;
    public Text title;
    public Text portLabel;
    public Text northLabel;
    public Text southLabel;
    public Text destiLabel;


    [Header("T&T References")]
    public ProductCounter portProduct1Counter;
    public ProductCounter portProduct2Counter;
    public ProductCounter portProduct3Counter;

    public ProductCounter northProduct1Counter;
    public ProductCounter northProduct2Counter;
    public ProductCounter northProduct3Counter;

    public ProductCounter southProduct1Counter;
    public ProductCounter southProduct2Counter;
    public ProductCounter southProduct3Counter;

    public Transform routeTester;

    [Header("Routes")]
    public List<SimplePath> portToNorth;
    public List<SimplePath> portToSouth;
    public List<SimplePath> portToDestiDirect;
    public List<SimplePath> northToDesti;
    public List<SimplePath> southToDesti;

    [Header("Prefabs")]
    public ShipmentPathTracer shipmentTracerPrefab;

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        Transition.PopStart(this);

        foreach (CanvasGroup canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        // Subscribing at initialization means counting follows game events whether or not the map
        // is open.
        GameEvents.Get().onShipmentSpawned += OnShipmentSpawned;
        GameEvents.Get().onShipmentArrived += OnShipmentArrived;
        GameEvents.Get().onShipmentCompleted += OnShipmentCompleted;
        GameEvents.Get().onShipmentDeparted += OnShipmentDeparted;

        title.LocalizeUppercase(LocalizationTag.LABEL_TRACK_TRACE);
        portLabel.LocalizeUppercase(LocalizationTag.NODE_PORT);
        northLabel.LocalizeUppercase(LocalizationTag.NODE_NORTH);
        southLabel.LocalizeUppercase(LocalizationTag.NODE_SOUTH);
        destiLabel.LocalizeUppercase(LocalizationTag.NODE_DESTI);
    }

    public void Open()
    {
        isOpened = true;

        Transition.Pop(this);
        Transition.Pop(laptopOnDesk);
        foreach (CanvasGroup canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        WatchesUI.Get().ShowTime();

        LoggedEvents.Get().AddEvent(new PlayerAction_MapOpened());

        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step02_Laptop);
    }

    public void Close()
    {
        if (!isOpened) return;
        isOpened = false;
        Transition.Unpop(this);
        Transition.Unpop(laptopOnDesk);
        foreach (CanvasGroup canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        WatchesUI.Get().Close();

        LoggedEvents.Get().AddEvent(new PlayerAction_MapClosed());
    }

    /// <summary>
    /// Returns the route for one leg. The port connects to North, South or straight to the
    /// destination, and North and South connect only to the destination; any other pair gives null.
    /// </summary>
    public List<SimplePath> GetPath(Location from, Location to)
    {
        switch (from)
        {
            case Location.Port:
                switch (to)
                {
                    case Location.North:
                        return portToNorth;
                    case Location.South:
                        return portToSouth;
                    case Location.Desti:
                        return portToDestiDirect;
                    default:
                        return null;
                }
            case Location.North:
                switch (to)
                {
                    case Location.Desti:
                        return northToDesti;
                    default:
                        return null;
                }
            case Location.South:
                switch (to)
                {
                    case Location.Desti:
                        return southToDesti;
                    default:
                        return null;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// count is signed: negative for pickups, positive for spawns and deliveries. The destination
    /// has no counters, and a product type outside the three priorities leaves every count
    /// unchanged.
    /// </summary>
    void AddTEU(int count, Location location, ProductType product) {
        switch (location)
        {
            case Location.Port:
                switch (product)
                {
                    case ProductType.HighPriority:
                        portProduct1Count += count;
                        // The counter receives the new total, not the change, and eases toward it.
                        portProduct1Counter.SetNumber(portProduct1Count);
                        break;
                    case ProductType.MediumPriority:
                        portProduct2Count += count;
                        portProduct2Counter.SetNumber(portProduct2Count);
                        break;
                    case ProductType.LowPriority:
                        portProduct3Count += count;
                        portProduct3Counter.SetNumber(portProduct3Count);
                        break;
                    default: return;
                }
                break;
            case Location.North:
                switch (product)
                {
                    case ProductType.HighPriority:
                        northProduct1Count += count;
                        northProduct1Counter.SetNumber(northProduct1Count);
                        break;
                    case ProductType.MediumPriority:
                        northProduct2Count += count;
                        northProduct2Counter.SetNumber(northProduct2Count);
                        break;
                    case ProductType.LowPriority:
                        northProduct3Count += count;
                        northProduct3Counter.SetNumber(northProduct3Count);
                        break;
                    default: return;
                }
                break;
            case Location.South:
                switch (product)
                {
                    case ProductType.HighPriority:
                        southProduct1Count += count;
                        southProduct1Counter.SetNumber(southProduct1Count);
                        break;
                    case ProductType.MediumPriority:
                        southProduct2Count += count;
                        southProduct2Counter.SetNumber(southProduct2Count);
                        break;
                    case ProductType.LowPriority:
                        southProduct3Count += count;
                        southProduct3Counter.SetNumber(southProduct3Count);
                        break;
                    default: return;
                }
                break;
        }
    }

    public void OnPickup(Shipment shipment, Location location, int numPickedUp) {
        AddTEU(-numPickedUp, location, shipment.Order.productTypeEnum);
    }

    public void OnDelivery(Shipment shipment, Location location, int numDelivered) {
        AddTEU(numDelivered, location, shipment.Order.productTypeEnum);
    }

    void OnShipmentDeparted(Shipment shipment, Location from, Location to) {
        // Tracers come from Pool.get under the container, and Setup resets their state for the new
        // leg.
        var t = Pool.get(trackTracersContainer, shipmentTracerPrefab);
        t.Setup(shipment, GetPath(from, to));
        tracers.Add(t);
    }

    void OnShipmentSpawned(Shipment shipment) {
        // Each spawned shipment adds its full TEU to the port; the tracer's pickup subtracts it
        // when the shipment leaves.
        AddTEU(shipment.NumTEU, Location.Port, shipment.Order.productTypeEnum);
    }

    void OnShipmentCompleted(Shipment shipment) {

    }

    void OnShipmentArrived(Shipment shipment, Location from, Location to) {

    }

    private void Update()
    {
        // Removing at i and stepping back with i-- keeps the next tracer from being skipped: if
        // the tracer at 2 is removed, the one at 3 moves to 2 and is checked next.
        for (int i = 0; i < tracers.Count; i++)
        {
            var t = tracers[i];
            if (t.IsFinished())
            {
                // Makes the tracer report a pickup or delivery it has not made itself, for
                // instance when it finished before its Begin or End ran.
                t.EnsureProcessed();
                tracers.RemoveAt(i);
                i--;
                continue;
            }
        }
    }
}
