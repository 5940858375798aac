// Stand-in for the game's ad service (interstitial ads through AdMob): no ad is shown.
public class ManagerAds
{
	public static void ShowAdmobFull()
	{
	}
}
