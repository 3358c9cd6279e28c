/*
 * A component whose only member is an empty Update, so it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretStats : MonoBehaviour
{
    private void Update()
    {

    }
}
