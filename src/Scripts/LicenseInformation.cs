/*
 * isOnAppTrial always reads false, and PurchaseApp returns without doing anything.
 */
using UnityEngine;

public class LicenseInformation : MonoBehaviour
{
    public static bool isOnAppTrial
    {
        get
        {
            return false;
        }
        private set
        {
        }
    }

    public static void PurchaseApp()
    {
    }
}
