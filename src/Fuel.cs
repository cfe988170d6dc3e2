/*
 * Pickup data read by Airplane.FuelGet, which calls Get to raise OnGet.
 */
using UnityEngine;
using UnityEngine.Events;

public class Fuel : MonoBehaviour
{
    public int fuelAmount = 5;

    public bool superFuel = false;

    public UnityEvent OnGet;

    public void Get()
    {
        OnGet.Invoke();
    }
}
