/*
 * Shows one product type's icon and a reliability bar whose size is the frame's size passed
 * through timesx with the clamped value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReliabilityKPI : MonoBehaviour
{
	[Header("State")]
	[ReadOnly]
	public ProductType type;
	[ReadOnly]
	public float value;

	[Header("References")]
	public Image productType;
	public RectTransform reliabilityBar;
	public RectTransform reliabilityFrame;

	public void Setup(ProductType type)
	{
		this.type = type;
		productType.sprite = IconManager.GetProductIconLarge(type);
	}

	public void SetValue(float percent)
	{
		value = PrimitiveExtenstion.clamp(percent);
		reliabilityBar.sizeDelta = reliabilityFrame.sizeDelta.timesx(value);
	}
}
