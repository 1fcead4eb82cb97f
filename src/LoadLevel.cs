/*
 * Acts as a level-select button. It counts as open when a save file for its levelNum exists, and
 * its texture, tint and second child show that state. LoadLevelOnScene sets the static
 * LevelManager.numLevel and loads scene index 1, and it does so only for open levels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class LoadLevel : MonoBehaviour
{
    public int levelNum;

    MenuLevelsManager menuLevelsManager;
    bool isLevelOpen;

    // Start is called before the first frame update
    void Start()
    {
        menuLevelsManager = GetComponentInParent<MenuLevelsManager>();

        // This path must match the one SaveSystem builds for level files.
        string path = Application.persistentDataPath + "/level_" + levelNum + ".fun";
        isLevelOpen = File.Exists(path);
        LevelButtonSettings(isLevelOpen);
    }

    private void LevelButtonSettings(bool isOpened)
    {
        UITexture uTexture = GetComponentInChildren<UITexture>();
        GetComponentInChildren<UIButtonColor>().enabled = isOpened;
        transform.GetChild(1).gameObject.SetActive(isOpened);
        uTexture.mainTexture = isOpened ? menuLevelsManager.textureOpened : menuLevelsManager.textureClosed;
    }

    void LoadLevelOnScene()
    {
        if (isLevelOpen == false)
        {
            return;
        }
        menuLevelsManager.GetComponent<AudioSource>().Play();
        // Set before the scene load, so LevelManager.Start in the new scene restores from this
        // save.
        LevelManager.numLevel = levelNum;
        SceneManager.LoadScene(1);
    }
}
