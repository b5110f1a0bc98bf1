using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Listens for "upload level" in the editor scene and posts the saved level file to the level
/// server, beside the list script LevelEditor reads.
/// </summary>
public class LevelUpload : MonoBehaviour
{
    void OnEnable()
    {
        Messenger<string>.AddListener("upload level", OnUploadLevel);
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("upload level", OnUploadLevel);
    }

    /// <summary>
    /// An empty name means SaveLevel wrote nothing, so nothing is sent.
    /// </summary>
    void OnUploadLevel(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            return;
        }
        StartCoroutine(LevelUploadPost(levelName));
    }

    IEnumerator LevelUploadPost(string levelName)
    {
        WWWForm form = new WWWForm();
        form.AddField("file", levelName);
        form.AddField("level", File.ReadAllText(LevelEditor.GetPlatformLevelPath() + levelName));
        WWW uploadRequest = new WWW("http://levels.example/files/dalehd/upload.php", form);
        yield return uploadRequest;
    }
}
