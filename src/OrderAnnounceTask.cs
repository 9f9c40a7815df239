/// <summary>
/// Simulation task that announces an order
/// </summary>
public class OrderAnnounceTask : DateTask
{
    OrderState orderState;

    public OrderAnnounceTask(Date date, OrderState orderState) : base(date)
    {
        this.orderState = orderState;
    }

    public override void Execute(GameSimulation simulation)
    {
        // The order is marked announced before handlers run.
        orderState.MarkOrderAnnounced();

        //Propagate order through event handlers
        if (simulation.Events.onOrderAnnounced != null)
            simulation.Events.onOrderAnnounced(orderState);
    }
}
