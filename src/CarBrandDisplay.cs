/*
 * Shows the selected car brand's name on this object's TextMesh and refreshes it every frame, so
 * changes made by other menu actions appear at once.
 */
using UnityEngine;

public class CarBrandDisplay : GenericAction
{
    private TextMesh carBrandDisplay;

    void Start()
    {
        base.Start();
        carBrandDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
        carBrandDisplay.text = currentConfig.car.ToString();
    }

    void Update()
    {        
        carBrandDisplay.text = currentConfig.car.ToString();
    }
}
