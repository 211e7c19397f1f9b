/*
 * Removes optional scene objects on low-memory devices. At start, if the reported system memory in
 * megabytes is not strictly above memoryRequirement (512 by default), every object in
 * disabledObjects is destroyed and the array is cleared; HiPerformanceSupported exposes the same
 * test to other callers.
 */
using UnityEngine;

public class PerformanceOptimizer : MonoBehaviour
{
    public static int memoryRequirement = 512;

    public GameObject[] disabledObjects;
    // Use this for initialization
    void Start()
    {
        Debug.Log("System memory : " + SystemInfo.systemMemorySize);
        if (!HiPerformanceSupported())
        {
            if (disabledObjects != null)
            {
                foreach (GameObject obj in disabledObjects)
                {
                    Destroy(obj);
                }
            }
            disabledObjects = null;

        }


    }

    public static bool HiPerformanceSupported()
    {
        if (SystemInfo.systemMemorySize > memoryRequirement)
            return true;
        return false;
    }

}
