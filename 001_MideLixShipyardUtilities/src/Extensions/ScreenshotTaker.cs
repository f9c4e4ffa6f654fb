/*
 * Saves a timestamped PNG screenshot into a Screenshots folder, creating that folder under the
 * parent of the data folder first.
 */
namespace MideLix.Shipyard.Utilities.Extensions
{
    using UnityEngine;
    using System;
    using System.IO;

    public class ScreenshotTaker : MonoBehaviour
    {
        public static void TakeScreenshot(int scaleFactor) 
        {
            string projectPath = new DirectoryInfo(Application.dataPath).Parent?.FullName;
            string rootPath = projectPath + System.IO.Path.DirectorySeparatorChar;
            string directoryPath = "Screenshots" + System.IO.Path.DirectorySeparatorChar;
            // Seconds are the finest unit, so captures within one second share a name.
            string fileName = "Screenshot " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")+ ".png";
            
            if (!Directory.Exists(rootPath + directoryPath))
            {
                Directory.CreateDirectory(rootPath + directoryPath);
            }

            // scaleFactor multiplies resolution, e.g. 2 turns 1920x1080 into 3840x2160.
            ScreenCapture.CaptureScreenshot(directoryPath + fileName, scaleFactor);
        }
    }
}
