/*
 * Holds inspector references to the skin panels and a separate object.
 */
using UnityEngine;

public class SkinMenuPage : MonoBehaviour
{
  public SkinPanel[] panels;
  public GameObject nullPanel;
}
