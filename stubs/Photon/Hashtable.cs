// Stand-in for ExitGames.Client.Photon.Hashtable: Photon's key-value table (room properties).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}
