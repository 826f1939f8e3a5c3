/*
 * Turns a color index into a pattern of up to three primary markers (red, blue and yellow) by
 * switching each marker on or off and copying an anchor position onto it. Two marker sets are
 * supported: UI Image markers or SpriteRenderer markers. Whether red is assigned decides which set
 * every method uses. Callers go through Color, which hides everything when
 * Options.colorHelp.content is false. Update applies the inspector fields target and refresh, also
 * in edit mode, and it skips that option check.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With this attribute Update also runs in the editor, so setting refresh in the inspector previews
/// target without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class ColorHelper : MonoBehaviour
{
  /// <summary>
  /// Image markers. Once red is assigned, every method takes the Image path, so blue and yellow
  /// must be assigned as well or these methods throw.
  /// </summary>
  public Image red;
  public Image blue;
  public Image yellow;
  /// <summary>
  /// Anchors whose localPosition is copied onto the markers. Single colors use middle, two-color
  /// mixes use left and right, and brown uses top, left and right. Because only localPosition is
  /// copied, anchors and markers need the same parent for the positions to line up.
  /// </summary>
  public Transform middle;
  public Transform left;
  public Transform right;
  public Transform top;

  /// <summary>
  /// SpriteRenderer markers, used only when red is null. They rely on the same anchor transforms.
  /// </summary>
  public SpriteRenderer redSR;
  public SpriteRenderer blueSR;
  public SpriteRenderer yellowSR;

  /// <summary>
  /// Index in the same 0 to 14 numbering that Color takes. Update applies it when refresh is set.
  /// </summary>
  public int target;
  /// <summary>
  /// One-shot trigger. Update clears it after applying target once.
  /// </summary>
  public bool refresh = false;

  /// <summary>
  /// Hides all three markers of the active set and leaves their positions untouched. Only markers
  /// that are currently enabled are written to.
  /// </summary>
  public void ResetHelper()
  {
    if (red != null)
    {
      if (red.enabled)
        red.enabled = false;
      if (blue.enabled)
        blue.enabled = false;
      if (yellow.enabled)
        yellow.enabled = false;
    }
    else
    {
      if (redSR.enabled)
        redSR.enabled = false;
      if (blueSR.enabled)
        blueSR.enabled = false;
      if (yellowSR.enabled)
        yellowSR.enabled = false;
    }
  }

  /// <summary>
  /// Public entry point that honors the global option before choosing the Image or SpriteRenderer
  /// path.
  /// </summary>
  public void Color(int color)
  {
    // When the option is off, the markers are actively hidden so that a pattern shown earlier does
    // not stay on screen.
    if (!Options.colorHelp.content)
    {
      ResetHelper();
      return;
    }

    if (red != null)
      ColorChange(color);
    else 
      ColorChangeSR(color);
  }

  private void ColorChange(int color)
  {
    // The White default also covers any index outside 0 to 14, such as -1 or 15: no case matches,
    // so the White branch hides every marker.
    QuestController.Objective col = QuestController.Objective.White;
    // 0 to 6 are plain colors, 7 to 13 are the White variants in the same order, and 14 is White
    // itself.
    switch (color)
    {
      case 0:
        col = QuestController.Objective.Red;
        break;
      case 1:
        col = QuestController.Objective.Yellow;
        break;
      case 2:
        col = QuestController.Objective.Blue;
        break;
      case 3:
        col = QuestController.Objective.Orange;
        break;
      case 4:
        col = QuestController.Objective.Green;
        break;
      case 5:
        col = QuestController.Objective.Purple;
        break;
      case 6:
        col = QuestController.Objective.Brown;
        break;
      case 7:
        col = QuestController.Objective.WhiteRed;
        break;
      case 8:
        col = QuestController.Objective.WhiteYellow;
        break;
      case 9:
        col = QuestController.Objective.WhiteBlue;
        break;
      case 10:
        col = QuestController.Objective.WhiteOrange;
        break;
      case 11:
        col = QuestController.Objective.WhiteGreen;
        break;
      case 12:
        col = QuestController.Objective.WhitePurple;
        break;
      case 13:
        col = QuestController.Objective.WhiteBrown;
        break;
      case 14:
        col = QuestController.Objective.White;
        break;
    }

    // Each White variant shares a branch with its plain color, so, for example, 1 and 8 give the
    // same result. Marker positions are written only for the markers being shown; hidden markers
    // keep their old position.
    switch (col)
    {
      case QuestController.Objective.White:
        red.enabled = false;
        blue.enabled = false;
        yellow.enabled = false;
        break;
      case QuestController.Objective.Red:
      case QuestController.Objective.WhiteRed:
        red.enabled = true;
        blue.enabled = false;
        yellow.enabled = false;
        red.transform.localPosition = middle.transform.localPosition;
        break;
      case QuestController.Objective.Blue:
      case QuestController.Objective.WhiteBlue:
        red.enabled = false;
        blue.enabled = true;
        yellow.enabled = false;
        blue.transform.localPosition = middle.transform.localPosition;
        break;
      case QuestController.Objective.Yellow:
      case QuestController.Objective.WhiteYellow:
        red.enabled = false;
        blue.enabled = false;
        yellow.enabled = true;
        yellow.transform.localPosition = middle.transform.localPosition;
        break;
      // Mixes place their two component markers side by side. Example: 12 maps to WhitePurple,
      // which shows red at left and blue at right and hides yellow.
      case QuestController.Objective.Purple:
      case QuestController.Objective.WhitePurple:
        red.enabled = true;
        blue.enabled = true;
        yellow.enabled = false;
        red.transform.localPosition = left.transform.localPosition;
        blue.transform.localPosition = right.transform.localPosition;
        break;
      // Orange places yellow at left and red at right, so its layout is the mirror of purple's
      // red-left order.
      case QuestController.Objective.Orange:
      case QuestController.Objective.WhiteOrange:
        red.enabled = true;
        blue.enabled = false;
        yellow.enabled = true;
        yellow.transform.localPosition = left.transform.localPosition;
        red.transform.localPosition = right.transform.localPosition;
        break;
      case QuestController.Objective.Green:
      case QuestController.Objective.WhiteGreen:
        red.enabled = false;
        blue.enabled = true;
        yellow.enabled = true;
        yellow.transform.localPosition = left.transform.localPosition;
        blue.transform.localPosition = right.transform.localPosition;
        break;
      // Brown shows all three markers: red at top, blue at right and yellow at left.
      case QuestController.Objective.Brown:
      case QuestController.Objective.WhiteBrown:
        red.enabled = true;
        blue.enabled = true;
        yellow.enabled = true;
        red.transform.localPosition = top.transform.localPosition;
        blue.transform.localPosition = right.transform.localPosition;
        yellow.transform.localPosition = left.transform.localPosition;
        break;
    }
  }

  /// <summary>
  /// Same mapping and layout as ColorChange, applied to the SpriteRenderer set. Any change to one
  /// method has to be repeated in the other, or the two marker sets will disagree.
  /// </summary>
  private void ColorChangeSR(int color)
  {
    QuestController.Objective col = QuestController.Objective.White;
    switch (color)
    {
      case 0:
        col = QuestController.Objective.Red;
        break;
      case 1:
        col = QuestController.Objective.Yellow;
        break;
      case 2:
        col = QuestController.Objective.Blue;
        break;
      case 3:
        col = QuestController.Objective.Orange;
        break;
      case 4:
        col = QuestController.Objective.Green;
        break;
      case 5:
        col = QuestController.Objective.Purple;
        break;
      case 6:
        col = QuestController.Objective.Brown;
        break;
      case 7:
        col = QuestController.Objective.WhiteRed;
        break;
      case 8:
        col = QuestController.Objective.WhiteYellow;
        break;
      case 9:
        col = QuestController.Objective.WhiteBlue;
        break;
      case 10:
        col = QuestController.Objective.WhiteOrange;
        break;
      case 11:
        col = QuestController.Objective.WhiteGreen;
        break;
      case 12:
        col = QuestController.Objective.WhitePurple;
        break;
      case 13:
        col = QuestController.Objective.WhiteBrown;
        break;
      case 14:
        col = QuestController.Objective.White;
        break;
    }

    switch (col)
    {
      case QuestController.Objective.White:
        redSR.enabled = false;
        blueSR.enabled = false;
        yellowSR.enabled = false;
        break;
      case QuestController.Objective.Red:
      case QuestController.Objective.WhiteRed:
        redSR.enabled = true;
        blueSR.enabled = false;
        yellowSR.enabled = false;
        redSR.transform.localPosition = middle.transform.localPosition;
        break;
      case QuestController.Objective.Blue:
      case QuestController.Objective.WhiteBlue:
        redSR.enabled = false;
        blueSR.enabled = true;
        yellowSR.enabled = false;
        blueSR.transform.localPosition = middle.transform.localPosition;
        break;
      case QuestController.Objective.Yellow:
      case QuestController.Objective.WhiteYellow:
        redSR.enabled = false;
        blueSR.enabled = false;
        yellowSR.enabled = true;
        yellowSR.transform.localPosition = middle.transform.localPosition;
        break;
      case QuestController.Objective.Purple:
      case QuestController.Objective.WhitePurple:
        redSR.enabled = true;
        blueSR.enabled = true;
        yellowSR.enabled = false;
        redSR.transform.localPosition = left.transform.localPosition;
        blueSR.transform.localPosition = right.transform.localPosition;
        break;
      case QuestController.Objective.Orange:
      case QuestController.Objective.WhiteOrange:
        redSR.enabled = true;
        blueSR.enabled = false;
        yellowSR.enabled = true;
        yellowSR.transform.localPosition = left.transform.localPosition;
        redSR.transform.localPosition = right.transform.localPosition;
        break;
      case QuestController.Objective.Green:
      case QuestController.Objective.WhiteGreen:
        redSR.enabled = false;
        blueSR.enabled = true;
        yellowSR.enabled = true;
        yellowSR.transform.localPosition = left.transform.localPosition;
        blueSR.transform.localPosition = right.transform.localPosition;
        break;
      case QuestController.Objective.Brown:
      case QuestController.Objective.WhiteBrown:
        redSR.enabled = true;
        blueSR.enabled = true;
        yellowSR.enabled = true;
        redSR.transform.localPosition = top.transform.localPosition;
        blueSR.transform.localPosition = right.transform.localPosition;
        yellowSR.transform.localPosition = left.transform.localPosition;
        break;
    }
  }

  /// <summary>
  /// Editor and inspector hook. It skips the Options check, so a preview works even with the option
  /// off. Clearing refresh afterwards keeps target from being reapplied every frame.
  /// </summary>
  void Update()
  {
    if (refresh)
    {
      if (red != null)
        ColorChange(target);
      else
        ColorChangeSR(target);
      refresh = false;
    }
  }
}
