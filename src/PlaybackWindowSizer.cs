/*
 * Draws, only in the Unity editor, a small size label and a 5-pixel box near the bottom-right
 * corner of each listed resolution, measured from the Game view's top-left, plus the current
 * screen size at the top left. ExecuteInEditMode lets OnGUI draw outside play mode too.
 */
using UnityEngine;
using System.Collections.Generic;

// Display common target resolutions as overlay in Editor Game view.
[ExecuteInEditMode()]
public class PlaybackWindowSizer : MonoBehaviour
{
    void OnGUI() {
	
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            return;
        }

        var centeredStyle = new GUIStyle();
        centeredStyle.alignment = TextAnchor.LowerRight;

        foreach (var resolution in resolutions)
        {
            // For 800x480 the label area is Rect(745, 465, 50, 15), ending 5 pixels left of the
            // corner and level with it, and the box below covers 793 to 798 across by 473 to 478
            // down.
            GUILayout.BeginArea(new Rect(resolution.Key - 55, resolution.Value - 15, 50, 15));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(resolution.Key + "x" + resolution.Value, centeredStyle, GUILayout.ExpandHeight(true));
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            GUI.Box(new Rect(resolution.Key - 7, resolution.Value - 7, 5, 5), string.Empty);
        }

        GUI.Label(new Rect(0, 0, 50, 20), Screen.width + "x" + Screen.height);
    }

    private static KeyValuePair<int,int>[] resolutions = new[] {
        new KeyValuePair<int,int>(320, 240),
    	new KeyValuePair<int,int>(400, 240),
		new KeyValuePair<int,int>(800, 480),
		new KeyValuePair<int,int>(854, 480),    // 16:9 WVGA
		new KeyValuePair<int,int>(960, 540),    // 16:9 qHD
		new KeyValuePair<int,int>(1024, 600),   // 128:75 WSVGA
		new KeyValuePair<int,int>(800, 600),    // SVGA                    
		new KeyValuePair<int,int>(1200, 800),
		new KeyValuePair<int,int>(1200, 800),
		new KeyValuePair<int,int>(1024, 768),   // XGA
		new KeyValuePair<int,int>(960, 640),
    };
}
