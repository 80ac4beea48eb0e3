// Stand-in for the ad service: no ad is fetched, it only says where a full-screen ad would show.
using UnityEngine;

public class RevmobManager
{
	public static readonly RevmobManager Instance = new RevmobManager();

	public void ShowFullScreenAd()
	{
		Debug.Log("RevmobManager: a full-screen ad would show here");
	}
}
