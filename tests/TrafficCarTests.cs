/*
 * Checks a bare car with only EnemyController1: it scores once crossing Y_TO_ADD_SCORE and is
 * removed past either bound.
 */
using UnityEngine;
using Xunit;

public class TrafficCarTests : Play
{
    [Fact]
    public void APlainCarScoresOnceWhenPassedAndIsRemovedPastEitherBound()
    {
        GameObject prefab = GameObject.Template("car");
        prefab.AddComponent<EnemyController1>();
        CarParams.speed = CarParams.ENEMY_SPEED + 3;
        // With the player 3 faster, the car starts 0.05 above the score line and falls behind
        // across it.
        GameObject passed = (GameObject)Object.Instantiate(prefab, new Vector3(0, CarParams.Y_TO_ADD_SCORE + 0.05f, 0), Quaternion.identity);
        Run("wait 0.1");
        Assert.Equal(1, GameParams.score);
        WaitFor(() => passed == null, 2);
        Assert.Equal(1, GameParams.score);

        CarParams.speed = 0;
        // With the player stopped, it starts 0.5 below ENEMY_MAX_Y_TO_REMOVE and moves up past it.
        GameObject ahead = (GameObject)Object.Instantiate(prefab, new Vector3(0, CarParams.ENEMY_MAX_Y_TO_REMOVE - 0.5f, 0), Quaternion.identity);
        WaitFor(() => ahead == null, 1);
        Assert.Equal(1, GameParams.score);
        Assert.Null(GameObject.Find("car"));
    }
}
