/// <summary>
/// Simulation task that ends the opportunity to earn incentives from an order
/// </summary>
public class OrderDeactivateTask : DateTask
{
    OrderState orderState;

    /// <summary>
    /// The flag survives requeueing, so onOrderDeactivated fires only on the first run of this
    /// task.
    /// </summary>
    bool deactivated = false;

    public OrderDeactivateTask(Date date, OrderState orderState) : base(date)
    {
        this.orderState = orderState;
    }

    public override void Execute(GameSimulation simulation)
    {
        // order complete
        if (orderState.ArrivedTEU >= orderState.ExpectedTEU)
        {
            orderState.MarkOrderCompleted();

            // Propagate event handlers
            if (simulation.Events.onOrderCompleted != null)
                simulation.Events.onOrderCompleted(orderState);

            simulation.State.UnregisterOrder(orderState);
        }
        // orderState still lingerings, shipments expected to arrive before order end timeout
        else
        {
            // An unfinished order is marked too late and the same task is moved to the next day,
            // so it checks again daily until all expected TEU arrive.
            orderState.MarkOrderTooLate();
            
            // change order deactivate task to the end of delivery completion task the next day
            date = simulation.Clock.GetNextDay();
            simulation.AddDateTask(this);
        }

        //Still in the first instance of this date task, raise event
        if (simulation.Events.onOrderDeactivated != null && !deactivated)
        {
            // Propagate event handlers
            simulation.Events.onOrderDeactivated(orderState);
            deactivated = true;
        }        
    }
}
