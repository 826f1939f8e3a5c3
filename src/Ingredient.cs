using UnityEngine;

/// <summary>
/// One burger ingredient piece (the prefabs of ScenarioContoller.burguerIngredientPrefabs).
/// </summary>
public class Ingredient : MonoBehaviour {
    public SpriteRenderer spriteRenterer;
}
