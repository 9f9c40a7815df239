/// <summary>
/// Simulation task that activates an order
/// </summary>
public class OrderActivateTask : DateTask
{
    OrderState orderState;

    public OrderActivateTask(Date date, OrderState orderState) : base(date)
    {
        this.orderState = orderState;
    }

    public override void Execute(GameSimulation simulation)
    {
        // The order is marked active before the event so handlers see its new state.
        orderState.MarkOrderActive();

        //Propagate order through event handlers
        if (simulation.Events.onOrderActivated != null)
            simulation.Events.onOrderActivated(orderState);
    }
}
