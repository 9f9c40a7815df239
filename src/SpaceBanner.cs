/// <summary>
/// A banner whose setup only hands the ghost transform to SetupBase.
/// </summary>
public class SpaceBanner : BaseBanner {

	public void Setup(UnityEngine.Transform ghost) {
		SetupBase(ghost);
	}
}
