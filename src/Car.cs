/*
 * Describes a car's stats by reading four parallel tables indexed by the CarBrand value. Index 0
 * is a zero placeholder, so brands map to 1 through 6. The class also grades each stat into a word
 * for display and checks unlock and availability from a CurrentConfig.
 */
using System;
using UnityEngine;

public class Car {
	public CarBrand brand;
	public float maxThrottle;
	public float enginePower; 
	public float mass;
	public float topSpeed;
	public float grip;
	
	public static float[] ENGINE = new float[] {0,
											    11000f, // beetle, engine kw
											    33000f, // pickup, engine  kw
											    105000f,
												35700f,
												15000f,
											    43500f};
	public static float[] MASS = new float[] {0,
											  1000.0f,
											  2800.0f,
											  10000.0f,
											  3000.0f,
										      1200f,
											  3500f};
	public static float[] TOP_SPEED = new float[] {0,
												   14.0f,
											       14.75f,
												   13.0f,
										           15.25f,
											 	   15.75f,
											 	   15.5f};
	public static float[] GRIP = new float[] {0, 
											 1.0f,
											 1.2f,
											 1.3f,
											 0.85f,
											 0.7f,
											 0.8f};

	private const float HARD_AI_CAR_WEAKER_FACTOR = 0.0100f;
	public const float EASY_AI_CAR_WEAKER_MOD = 0.03f;
	
	
	public Car () { // to be used when not setting the car at all (CPU drivers)
		// The int overload of Random.Range excludes its maximum, so this picks brand 1 to 6, and
		// maxThrottle lands between 0.99 and 1.0.
		brand = (CarBrand) UnityEngine.Random.Range(1, 7);
		maxThrottle = 0.99f + UnityEngine.Random.value * HARD_AI_CAR_WEAKER_FACTOR;
		
		enginePower = ENGINE[(int) brand];
		mass = MASS[(int) brand];
		topSpeed = TOP_SPEED[(int) brand];
		grip = GRIP[(int) brand];
	}
	
	public Car(CarBrand b, float mT) {
		brand = b;
		maxThrottle = mT;
		
		enginePower = ENGINE[(int) brand];
		mass = MASS[(int) brand];
		topSpeed = TOP_SPEED[(int) brand];
		grip = GRIP[(int) brand];
	}
	
	public static bool isLocked(CurrentConfig cc) {
		// Only the Interceptor can be locked, and only until win_tournament is unlocked.
		if (cc.car == CarBrand.Interceptor && !cc.achievements.isUnlocked(Achievement.win_tournament)) return true;
		
		return false;
	}
	
	public static bool isAvailable(CurrentConfig cc) {
		// Beetle and Pickup are always available; every other car needs a Full build.
		if (cc.car == CarBrand.Beetle || cc.car == CarBrand.Pickup || CurrentConfig.BUILD_TYPE == BuildType.Full) return true;
		
		return false;
	}


	public static string getPowerProperty(CarBrand brand) {
		float val = ENGINE[(int) brand];
		
		// Example: brand 3's 105000 is Strong, 35700 is Medium and 11000 is Weak.
		if (val > 50000.0f) return "Strong";
		if (val > 30000.0f) return "Medium";
		
		return "Weak";
	}
	
	public static string getMassProperty(CarBrand brand) {
		float val = MASS[(int) brand];
		
		if (val > 5000.0f) return "V.Heavy";
		if (val > 2000.0f) return "Heavy";
		
		return "Light";
	}
	
	public static string getGripProperty(CarBrand brand) {
		float val = GRIP[(int) brand];
		
		if (val > 1.0f) return "Strong";
		if (val > 0.8f) return "Medium";
		
		return "Weak";
	}
	
	public static string getTopSpeedProperty(CarBrand brand) {
		float val = TOP_SPEED[(int) brand];
		
		// Example: 15.75 is V.Fast, 14.75 is Fast and 14.0 is Slow.
		if (val > 15.3f) return "V.Fast";
		if (val > 14.5f) return "Fast";
		
		return "Slow";
	}
	
	public override string ToString () {
		// Writes the brand number and maxThrottle separated by a semicolon, such as 2;0.995.
		return ((int)brand) + ";" + maxThrottle;
	}
}
