/*
 * An envelope for one order that shows the order's product-type sticker and logo and hands itself
 * to OrderLettersUI when opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderLetter : MonoBehaviour
{
	[HideInInspector]
	public Order order;
	public Image productTypeSticker;
	public Image productTypeLogo;
	public List<Sprite> productTypeStickers;
	public List<Sprite> productTypeLogos;

	public void Setup(Order order)
	{
		this.order = order;
		// Both lists are indexed by the enum's integer value, so they must follow its order and
		// cover each value used.
		productTypeLogo.sprite = productTypeLogos[(int)order.productTypeEnum];
		productTypeSticker.sprite = productTypeStickers[(int)order.productTypeEnum];
	}

	public void OpenLetter()
	{
		SingletonBehaviour<OrderLettersUI>.Get().OpenLetter(this);
	}
}
