/*
 * Returns the screenshot path, Screenshot.png inside the platform's persistent data folder.
 */
using UnityEngine;
using System.IO;

namespace VoxelBusters.NativePlugins.Demo
{
    public class Utility : MonoBehaviour {


        void Start()
        {
        }

        public static string GetScreenshotPath()
        {
            return Path.Combine(Application.persistentDataPath, "Screenshot.png");
        }
    }
}
