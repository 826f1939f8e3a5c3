using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an ingredient, extra or shake just unlocked, with its localized name. Closing it lets the
/// level rewards after a round go on.
/// </summary>
public class IngredientPopup : UI_Backable
{
    public Text itemName;

    public Transform ingredientTransform;
    public SpriteRenderer extraSpriteRenderer;
    public Image shakeIcon;

    private Ingredient ingredient;

    /// <summary>
    /// _ingredient is the id of the burguer sequence (2 egg, 3 cheese, 4 lettuce, 5 bacon, 6
    /// tomato, 7 meat, 8 onion); each restaurant names it its own way.
    /// </summary>
    public void PreparePopupForIngredient(int _ingredient, int _scenario)
    {
        Open();

        ingredient = Instantiate(GameControl.instance.scenarios[_scenario].GetComponent<ScenarioContoller>().burguerIngredientPrefabs[_ingredient], ingredientTransform).GetComponent<Ingredient>();
        ingredient.spriteRenterer.sortingLayerName = "PopupSpriteRenderers";
        ingredient.transform.localPosition = Vector3.zero;
        ingredient.transform.localRotation = Quaternion.identity;
        ingredient.transform.localScale = Vector3.one;

        QuestController.Objective objective = QuestController.Objective.Order;
        switch (_ingredient)
        {
            case 2: objective = QuestController.Objective.Egg; break;
            case 3: objective = QuestController.Objective.Cheese; break;
            case 4: objective = QuestController.Objective.Letuce; break;
            case 5: objective = QuestController.Objective.Beacon; break;
            case 6: objective = QuestController.Objective.Tomato; break;
            case 7: objective = QuestController.Objective.Meat; break;
            case 8: objective = QuestController.Objective.Onion; break;
        }
        SetName(QuestController.GetLocalizationIndex(objective), _scenario);
    }

    /// <summary>
    /// _extra 0 nuggets, 1 potatoes, 2 muffins, as the orders number them.
    /// </summary>
    public void PreparePopupForExtra(int _extra, int _scenario)
    {
        Open();

        extraSpriteRenderer.sprite = GameControl.instance.scenarios[_scenario].GetComponent<ScenarioContoller>().extraSprites[_extra];

        QuestController.Objective objective = QuestController.Objective.MuffinExtra;
        switch (_extra)
        {
            case 0: objective = QuestController.Objective.NuggetsExtra; break;
            case 1: objective = QuestController.Objective.PotatoesExtra; break;
        }
        SetName(QuestController.GetLocalizationIndex(objective), _scenario);
    }

    /// <summary>
    /// _shake is the flavour; _sirup and _cream above zero when the syrup or the cream topping is
    /// unlocked with it.
    /// </summary>
    public void PreparePopupForShake(int _shake, int _sirup, int _cream, int _index)
    {
        Open();

        shakeIcon.enabled = true;
        shakeIcon.sprite = QuestController.instance.shakeSprites[_shake];

        string name = Localization.GetText("shake_flavors", _shake);
        if (_sirup > 0)
            name += " + " + Localization.GetText("shake_extras", 1);
        if (_cream > 0)
            name += " + " + Localization.GetText("shake_extras", 0);
        itemName.text = name;
    }

    void Open()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            UI_Backable.Register(this);
        }

        if (!GameControl.instance.popupCanvas.activeSelf)
        {
            GameControl.instance.popupCanvas.SetActive(true);
        }

        // Only the item of this call is shown.
        if (ingredient != null)
        {
            Destroy(ingredient.gameObject);
            ingredient = null;
        }
        extraSpriteRenderer.sprite = null;
        shakeIcon.enabled = false;
    }

    /// <summary>
    /// Items with no section of their own (cheese, meat, potatoes) have no name.
    /// </summary>
    void SetName(string _section, int _scenario)
    {
        itemName.text = string.IsNullOrEmpty(_section) ? string.Empty : Localization.GetText(_section, _scenario);
    }

    public void Close()
    {
        MelvovexAudio.WEvent("button");

        gameObject.SetActive(false);
        GameControl.instance.popupCanvas.SetActive(false);

        ClienchefsGameOverController.instance.ClosedPopup();
    }

    public override bool DoBack()
    {
        this.Close();
        return true;
    }
}
