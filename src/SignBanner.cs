/*
 * Sign banner for one order; StartContractSigning opens contract signing for the order stored by
 * Setup.
 */
using UnityEngine;

public class SignBanner : BaseBanner
{
	private Order order;
	private OrderState orderState;

	public void Setup(Order order, OrderState orderState, Transform ghost)
	{
		SetupBase(ghost);
		this.order = order;
		this.orderState = orderState;
	}

	public void StartContractSigning()
	{
		SingletonBehaviour<SigningUI>.Get().StartContractSigning(order);
	}
}
