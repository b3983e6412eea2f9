/*
 * Data holder for one result: win counts for two teams and a heroes string.
 */
using System.Collections.Generic;using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
public class HeroResult
{
	public int WinsTeam1;
	public int WinsTeam2;
	public string Heroes = "";
}
