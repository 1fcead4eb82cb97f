using UnityEngine;

/// <summary>
/// The level menu. Its object also carries the click sound.
/// </summary>
public class MenuLevelsManager : MonoBehaviour
{
    public Texture textureOpened, textureClosed;
}
