using System.Collections.Generic;
using Xunit;

// Issue 4, DragController: the drags that the menu's ScrollContainer hands on swipe between the
// menu's panels (quests 0, chefs -1, skins -2). Leaving the skins panel clears the "new" marks of
// its page, so the saved mark of skin 3 (page 0) tells whether the skins panel was left.
public class DragTests
{
    [Fact]
    public void HorizontalDragsSwipeBetweenPanelsAndAVerticalOneScrolls()
    {
        string data = Host.ReturningPlayer(new Dictionary<string, object> { { "skinsUnlocked_3", 1 }, { "newSkinsUnlocked_3", 1 } });

        // Two swipes right reach the skins panel; a mostly vertical drag (wide enough to swipe) stays on it.
        string output = Host.RunIn(data, "drag ScrollContainer 300 0", "drag ScrollContainer 300 0", "drag ScrollContainer -150 -300", "quit");
        Assert.DoesNotContain("error:", output);
        Assert.Equal(1, Host.Saved(data, "newSkinsUnlocked_3"));

        // A swipe left from the skins panel goes to the chefs panel.
        Host.RunIn(data, "drag ScrollContainer 300 0", "drag ScrollContainer 300 0", "drag ScrollContainer -300 0", "quit");
        Assert.Equal(0, Host.Saved(data, "newSkinsUnlocked_3"));
    }
}
