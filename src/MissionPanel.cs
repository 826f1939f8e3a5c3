/*
 * Shows one icon in a mission panel: an ingredient prefab, an extra sprite, an auxiliary sprite or
 * a chef character. Each Prepare method first destroys any ingredient or chef it created earlier,
 * clears the other icon kinds and resets colorHelper, so only the new icon shows. A negative zone
 * takes art from the active scenario, and any other zone reads scenarios[zone]. ClearIcon removes
 * every icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanel : MonoBehaviour
{
    public Image progressionBar;
    public GameObject progressionBarObject;
    public Text description, progressionText, prizeText;

    public CanvasGroup claimButton;

    public Transform ingredientTransform;
    public Transform chefTransform;
    public SpriteRenderer extraSpriteRenderer;

    public Image auxIcon, background, checkIcon, notifIcon;

    public ColorHelper colorHelper;

    /// <summary>
    /// Created at run time by the Prepare methods, so it is hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public Ingredient ingredient;
    [HideInInspector]
    public ChefController chef;

    public void PrepareForIngredient(int index, int zone)
    {
        if (chef != null)
        {
            Destroy(chef.gameObject);
        }

        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
        }

        colorHelper.ResetHelper();

        auxIcon.enabled = false;

        // zone < 0 picks the active scenario. For example, zone 2 reads the ScenarioContoller on
        // scenarios[2]. index must fall within that scenario's prefab list.
        ingredient = Instantiate(zone < 0 ? GameControl.instance.actualScenario.burguerIngredientPrefabs[index] : GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().burguerIngredientPrefabs[index], ingredientTransform).GetComponent<Ingredient>();
        // The ingredient goes on the interface layer and is reset to the mount's local origin,
        // with identity rotation and unit scale, so the prefab's own transform doesn't shift it.
        ingredient.spriteRenterer.sortingLayerName = "InGameInterface";
        ingredient.spriteRenterer.sortingOrder = 1;
        ingredient.transform.localPosition = Vector3.zero;
        ingredient.transform.localRotation = Quaternion.identity;
        ingredient.transform.localScale = Vector3.one;
        extraSpriteRenderer.sprite = null;
    }

    public void PrepareForExtra(int index, int zone)
    {
        if (chef != null)
        {
            Destroy(chef.gameObject);
        }
        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
        }

        auxIcon.enabled = false;

        colorHelper.ResetHelper();
        // The same zone rule as ingredients applies, but extraSprites supplies a sprite instead of
        // a prefab.
        extraSpriteRenderer.sprite = zone < 0 ? GameControl.instance.actualScenario.extraSprites[index] : GameControl.instance.scenarios[zone].GetComponent<ScenarioContoller>().extraSprites[index];
    }

    public void PrepareForAux(Sprite aux)
    {
        auxIcon.enabled = true;
        auxIcon.sprite = aux;
        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
        }
        extraSpriteRenderer.sprite = null;
        if (chef != null)
        {
            Destroy(chef.gameObject);
        }

        colorHelper.ResetHelper();
    }

    public void PrepareForRestaurant(int index)
    {
        auxIcon.enabled = false;
        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
        }
        extraSpriteRenderer.sprite = null;

        colorHelper.ResetHelper();

        if (chef != null)
        {
            Destroy(chef.gameObject);
        }
        // The prefab is the characterPrefs entry at the index GeneralStats.GetChef returns for
        // this restaurant index.
        chef = Instantiate(GameControl.instance.characterPrefs[GeneralStats.GetChef(index)], chefTransform).GetComponent<ChefController>();
        chef.SetLayer("InGameInterfaceSpriteRenderers");
        chef.transform.localPosition = Vector3.zero;
        chef.transform.localRotation = Quaternion.identity;
        chef.transform.localScale = Vector3.one;
        chef.ActivateFire(false);
    }

    /// <summary>
    /// The fields keep references to the destroyed objects. Unity's overloaded null check treats
    /// those as null in the next call.
    /// </summary>
    public void ClearIcon()
    {

        colorHelper.ResetHelper();

        auxIcon.enabled = false;
        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
        }
        extraSpriteRenderer.sprite = null;
        if (chef != null)
        {
            Destroy(chef.gameObject);
        }
    }
}
