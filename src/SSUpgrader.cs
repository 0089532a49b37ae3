using UnityEngine;

public class SSUpgrader : MonoBehaviour
{
    public KeyCode upgradeButton = KeyCode.U;
}
