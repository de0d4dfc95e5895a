// Plain stand-in for the Lightning Bolt asset's script: it draws nothing; ManualMode (true: no
// bolts of its own) is only kept.
using UnityEngine;

public class LightningBoltScript : MonoBehaviour
{
    public bool ManualMode;
}
