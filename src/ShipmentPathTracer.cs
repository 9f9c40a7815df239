/*
 * Moves a marker along the route of one shipment leg and reports the TEU it picks up and delivers
 * to TrackTraceUI. Setup reads the shipment, picks a random start point and builds a delayed,
 * eased copy of the shipment's progress. Update recomputes that copy every frame, calls Begin once
 * true progress reaches the start point and calls End once IsFinished is true. Pickup and Deliver
 * each report at most once per Setup, guarded by their flags. EnsureProcessed lets the owner force
 * both when it drops the tracer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipmentPathTracer : MonoBehaviour
{
    [Header("State")]
    [ReadOnly] public bool hasTT = false;
    [ReadOnly] public Location startLocation;
    [ReadOnly] public Location endLocation;
    [ReadOnly] public float truePercent = 0;
    public AnimationCurve delayCurve;
    [ReadOnly] public float delayedPercent = 0;
    [ReadOnly] public float smoothedPercent = 0;
    [ReadOnly] public bool started = false;
    [ReadOnly] private bool pickedUp = false;
    [ReadOnly] public bool ended = false;
    [ReadOnly] private bool delivered = false;
    private Shipment shipment;
    private List<SimplePath> path;
    /// <summary>
    /// Fraction of the leg's true progress during which the marker moves; shipmentStartPercent
    /// places this window within the leg.
    /// </summary>
    [Range(0,1)] public float shipmentDuration = 0.8f;
    [ReadOnly] public float shipmentStartPercent;

    [Header("Settings")]
    public AnimationCurve percentModifier;
    public AnimationCurve alpha_noTT_leavingPort;
    public AnimationCurve alpha_noTT_arrivingDesti;

    [Header("References")]
    public Image productType;
    public Image providerLogo;
    public Text teuCount;
    public Image modalityIcon;
    public CanvasGroup noTT_fader;

    public void Setup(Shipment shipment, List<SimplePath> path)
    {
        this.shipment = shipment;
        this.path = path;

        hasTT = shipment.Contract != null && shipment.Contract.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace;
        startLocation = shipment.Location;
        endLocation = shipment.NextLocation;

        // Track-and-trace shipments leaving the port have all their TEU marked as tracked, so
        // Pickup and Deliver report the tracked count for them.
        if(hasTT && startLocation == Location.Port) shipment.NumTEUTracked = shipment.NumTEU;

        productType.sprite = IconManager.GetProductIconSmall(shipment.Order.productTypeEnum);
        providerLogo.sprite = shipment.Contract != null ? IconManager.GetProviderLogo(shipment.Contract.Provider.iconIDEnum) : IconManager.GetCEOLogo();
        modalityIcon.sprite = IconManager.GetSmallModalityIcon(shipment.Modality);
        teuCount.text = shipment.NumTEU.ToString();

        // The start point is drawn between UseTemporarySeed and ReturnFromTemporarySeed, so it
        // comes from a temporary seed rather than the ordinary one.
        Randomg.UseTemporarySeed();
        shipmentStartPercent = Randomg.Range(0, 1 - shipmentDuration);
        Randomg.ReturnFromTemporarySeed();

        // Maps true progress onto the moving window. With a duration of 0.8 and a start of 0.1,
        // true progress 0.1 gives 0, 0.5 gives 0.5 and 0.9 gives 1, at which point IsFinished
        // becomes true.
        delayCurve = AnimationCurve.Linear(shipmentStartPercent, 0, shipmentStartPercent + shipmentDuration, 1);

        Transition.PopStart(this, "tracer");

        // Flags are reset here because TrackTraceUI takes tracers from a pool, so an object can be
        // set up again.
        started = false;
        pickedUp = false;
        ended = false;
        delivered = false;

        UpdatePercentages();
        UpdateDisplay();
    }

    public bool IsFinished() {
        // Also true once the shipment has moved on to another leg or completed, so a tracer ends
        // with the leg it was set up for.
        return ended || delayedPercent >= 1 || shipment.Location != startLocation || shipment.NextLocation != endLocation || shipment.IsCompleted;
    }
 
    private void UpdatePercentages()
    {
        truePercent = shipment.GetProgressToNextNode();
        delayedPercent = delayCurve.Evaluate(truePercent);
        // percentModifier reshapes the value only for the position along the path; the alpha
        // curves and IsFinished use delayedPercent directly.
        smoothedPercent = percentModifier.Evaluate(delayedPercent);
    }

    private void UpdateDisplay()
    {
        if (started)
        {
            transform.position = path.GetPosition(smoothedPercent);
            if(!hasTT)
            {
                // Without track and trace, the marker shows only near the leaving-port and
                // arriving-destination ends. A Port to Desti leg uses both curves and takes the
                // larger alpha, while any other leg uses one curve or stays at 0.
                float alpha = 0;
                if (startLocation == Location.Port)
                {
                    alpha = alpha.max(alpha_noTT_leavingPort.Evaluate(delayedPercent));
                }
                if (endLocation == Location.Desti)
                {
                    alpha = alpha.max(alpha_noTT_arrivingDesti.Evaluate(delayedPercent));
                }
                noTT_fader.alpha = alpha;
            }
            else
            {
                noTT_fader.alpha = 1;
            }
        }
        else
        {
            // Before Begin the marker stays invisible, whether or not the shipment has track and
            // trace.
            noTT_fader.alpha = 0;
        }
    }

    void Update()
    {
        if (ended) return;

        UpdatePercentages();

        if (IsFinished())
        {
            End();
            return;
        }
        // Begin runs once, when true progress first reaches the random start point, and it
        // triggers Pickup.
        if(!started && truePercent >= shipmentStartPercent) Begin();

        UpdateDisplay();
    }

    void Begin() {
        started = true;
        Transition.Pop(this, "tracer");
        Pickup();
    }

    void Pickup() {
        if (!pickedUp) {
            // Tracked TEU take precedence; untracked shipments are only counted when leaving the
            // port, matching the port stock added when a shipment spawns.
            if(shipment.NumTEUTracked > 0)
            {
                TrackTraceUI.Get().OnPickup(shipment, startLocation, shipment.NumTEUTracked);
            } else if (startLocation == Location.Port)
            {
                TrackTraceUI.Get().OnPickup(shipment, startLocation, shipment.NumTEU);
            }
        }
        pickedUp = true;
    }

    void Deliver() {
        if (!delivered) {
            if (shipment.NumTEUTracked > 0) {
                TrackTraceUI.Get().OnDelivery(shipment, endLocation, shipment.NumTEUTracked);
            }
            else if (endLocation == Location.Desti) {
                TrackTraceUI.Get().OnDelivery(shipment, endLocation, shipment.NumTEU);
            }
        }
        delivered = true;
    }

    /// <summary>
    /// Called when the tracer is dropped. If it finished before Begin or End ran, the pickup and
    /// delivery are still reported, and the flags keep either from counting twice.
    /// </summary>
    public void EnsureProcessed() {
        if(!started) Pickup();
        if (!ended) Deliver();
    }

    void End() {
        ended = true;

        // Percentages are refreshed one last time so the final position and alpha match the end
        // state before the closing transition.
        UpdatePercentages();
        UpdateDisplay();

        Deliver();

        Transition.Unpop(this, "tracer");
    }
}
