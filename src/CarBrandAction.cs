/*
 * Steps to the next car brand and wraps around: with 6 brands, 6 becomes 1.
 */
using System;

public class CarBrandAction : ClickableGenericAction
{
    public override void ExecuteAction()
    {
        int numberOfCars = Enum.GetValues(typeof(CarBrand)).Length;
        currentConfig.car = (CarBrand)((((int)currentConfig.car) % numberOfCars) + 1);
    }
}
