/*
 * Starts the Main scene and checks that the player is active, Clover is an NPC and no exception
 * was logged, then that a move east carries the player past x 1.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void MainSceneStartsWithThePlayerAndACharacter()
    {
        Start();
        var player = Find<Identity>("Player");
        var npc = Find<Identity>("Clover");
        Assert.Equal(Identity.PlayerStatuses.ActivePlayer, player.playerStatus);
        Assert.Equal(Identity.PlayerStatuses.NPC, npc.playerStatus);
        Assert.Contains("== scene: Main ==", Output.ToString());
        Assert.DoesNotContain("[exception]", Output.ToString());

        string moved = Do("move 1 0 1", "show Player");
        Assert.True(player.transform.position.x > 1, moved);
    }
}
