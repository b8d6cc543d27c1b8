/*
 * Loads the scene chosen in TargetScene when its tk2d UI item is clicked; the handler is added in
 * Start and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class SceneLoadButton : MonoBehaviour
{
    public SceneDefinitions TargetScene;
    
    void Start()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick_LoadScene;
    }

    void OnDestroy()
    {
        GetComponent<tk2dUIItem>().OnClick -= OnClick_LoadScene;
    }

    private void OnClick_LoadScene()
    {
        // NamidaScene, Bootstrap and any unlisted value all reload the game, and Shop opens with
        // no particular shop type.
        switch (TargetScene)
        {
            case SceneDefinitions.NamidaScene:
                BriraVel.Profile.ReloadGame();
                break;
            case SceneDefinitions.Bootstrap:
                BriraVel.Profile.ReloadGame();
                break;
            case SceneDefinitions.Meta:
                BriraVel.Profile.LoadMeta();
                break;
            case SceneDefinitions.Battle:
                BriraVel.Profile.LoadBattle();
                break;
            case SceneDefinitions.Shop:
                BriraVel.Profile.LoadShop(ShopSceneController.TargetShopType.None);
                break;
            default:
                BriraVel.Profile.ReloadGame();
                break;
        }
    }
}
