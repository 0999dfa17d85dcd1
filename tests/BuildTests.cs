using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
    [Fact]
    public void GarageStartSeedsMoneyFuelCarAndUpgradeKeys()
    {
        Launch(later: false);
        var garage = Find<Garage>();
        Assert.Equal("0", garage.money.text);
        Assert.Equal("3/3", garage.fuelCount.text);
        Assert.Same(garage.cars[0], StaticScript.curCar);
        foreach (var car in garage.allCarsPrefabs)
            foreach (var key in new[] { "Wheels", "Weapons", "Armor", "Fuel", "Transmission", "Engine", "wheelBreakTorqueLevel", "Turbo" })
                Assert.True(PlayerPrefs.HasKey(car.name + key) && PlayerPrefs.GetInt(car.name + key) == 0, car.name + key);
        Assert.Empty(Debug.Errors);
    }
}
