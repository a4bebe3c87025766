/*
 * Handles clicks on the alchemy room screen. Two buttons open the alchemy and cauldron screens
 * with a fresh ScreenState. The door assigns the cave screen, then pops the cave, room, alchemy
 * and cauldron screens, each only if it is on top.
 */
using UnityEngine;

public class AlchemyRoomHandler : BaseScreenHandler
{
    protected override void Start()
    {
        base.Start();
    }

    private void OnAlchClick()
    {
        World.GoToScreenWithData(EScreenID.alchemy, new ScreenState());
    }

    private void OnDoorClick()
    {
        World.AssignScreenSimple(EScreenID.cave);        
        World.PopScreenIfTop(EScreenID.cave);
        World.PopScreenIfTop(EScreenID.alchemy_room);
        World.PopScreenIfTop(EScreenID.alchemy);
        World.PopScreenIfTop(EScreenID.alchemy_cauld);
    }

    private void OnCauldClick()
    {
        World.GoToScreenWithData(EScreenID.alchemy_cauld, new ScreenState());
    }
}
