/*
 * Holds one racer's identity, skill values and car, either rolled at random for an AI opponent or
 * taken from the player's settings. AI names come from fixed pools of six first and six last
 * names, and the car's brand decides which pool is used. shuffleNames reorders those pools before
 * a grid is built, so a grid number does not always get the same name. ToString and the string
 * constructor form a pair: the constructor reads nine semicolon-separated fields in the order
 * ToString writes them, with the car's text supplying the last two.
 */
using UnityEngine;

public class Driver
{
	// driving attributes
	public int turningReflexes;
	public float turningSkill;
	public float drivingSkill;
	public int startReflexes;
	public Car car;
	public string name;
	public Color color;
	public bool isAI;
	
	/// <summary>
	/// Random.Range with int arguments excludes the maximum, so AI turning reflexes fall in 1..4
	/// and start reflexes in 1..9. MAX_TURNING_EDGE is the most an AI turning skill can exceed 1.
	/// </summary>
	public const int MAX_TURNING_REFLEXES = 5;
	public const float MAX_TURNING_EDGE = 0.1f;
	public const int MAX_START_REFLEXES = 10;
	
	/// <summary>
	/// The constructor indexes this array with driverNo % 6, so only the first six entries are used
	/// there; gray and black are never picked.
	/// </summary>
	private static Color[] driverColors = {
	    Color. cyan, 
	    Color.green, 
	    Color.red, 
	    Color.yellow, 
	    Color.blue, 
	    Color.magenta, 
	    Color.gray, 
	    Color.black
	};
	
	private static string[] toughBoysFirstNames = { "Brock", "Butch", "Max", "Sharky", "Bob", "Tyrone"};
	
	private static string[] toughBoysLastNames = { "Goreman", "Idaho", "Powers", "Cartwright", "Boxcar", "Rockwell"};
	
	private static string[] smalltimesFirstNames = { "Ted", "James", "Rick", "Gus", "Stan", "Sam"};
	
	private static string[] smalltimesLastNames = {
	    "Tailgate",
	    "Jalopy",
	    "Rustbucket",
	    "Guzzler",
	    "Skidmark",
	    "Shortcut",
	};
	
	private static Color playerColor = Color.white;
	public static Color ghostColor = Color.gray;
	
	/// <summary>
	/// Walks each pool and swaps every slot with a randomly chosen slot of the same array,
	/// permuting it in place. First and last names are shuffled separately, so the pairings change
	/// as well as the order.
	/// </summary>
	public static void shuffleNames() {
		for (int i = 0; i < smalltimesFirstNames.Length; i++) {
			string s = smalltimesFirstNames[i];
			int rnd = Random.Range(0, smalltimesFirstNames.Length);
			smalltimesFirstNames[i] = smalltimesFirstNames[rnd];
			smalltimesFirstNames[rnd] = s;
		}
		for (int i = 0; i < smalltimesLastNames.Length; i++) {
			string s = smalltimesLastNames[i];
			int rnd = Random.Range(0, smalltimesLastNames.Length);
			smalltimesLastNames[i] = smalltimesLastNames[rnd];
			smalltimesLastNames[rnd] = s;
		}
		for (int i = 0; i < toughBoysFirstNames.Length; i++) {
			string s = toughBoysFirstNames[i];
			int rnd = Random.Range(0, toughBoysFirstNames.Length);
			toughBoysFirstNames[i] = toughBoysFirstNames[rnd];
			toughBoysFirstNames[rnd] = s;
		}
		for (int i = 0; i < toughBoysLastNames.Length; i++) {
			string s = toughBoysLastNames[i];
			int rnd = Random.Range(0, toughBoysLastNames.Length);
			toughBoysLastNames[i] = toughBoysLastNames[rnd];
			toughBoysLastNames[rnd] = s;
		}
	}
	
	public Driver(int driverNo, bool isAI, CurrentConfig currentConfig) {
		this.isAI = isAI;
		if (isAI) {                
			drivingSkill = Random.value;                        // random driving skill
			turningSkill = 1.0f + Random.value * MAX_TURNING_EDGE;   // random turning skill
			turningReflexes = Random.Range(1, MAX_TURNING_REFLEXES); // random turning reflexes
			startReflexes = Random.Range(1, MAX_START_REFLEXES); // random start reflexes
			// Because of the modulo, AI numbers six apart share a color, and within one brand
			// group they also get the same name.
			color = driverColors[driverNo % 6];                 // pick a driver color
			car = new Car();                                    // random car
			// Interceptor, Bun and Cadillac drivers get a tough-sounding name; every other brand
			// gets a small-time name.
			if (car.brand == CarBrand.Interceptor || car.brand == CarBrand.Bun || car.brand == CarBrand.Cadillac) {
				name = toughBoysFirstNames[driverNo % 6] + " " + toughBoysLastNames[driverNo % 6];     // give it a name
			} else {
				name = smalltimesFirstNames[driverNo % 6] + " " + smalltimesLastNames[driverNo % 6];     // give it a name
			}
			if (currentConfig.difficulty == Difficulty.Easy) {
				// On Easy, each AI car loses Car.EASY_AI_CAR_WEAKER_MOD of its maximum throttle;
				// other difficulties leave the rolled car unchanged.
				car.maxThrottle -= Car.EASY_AI_CAR_WEAKER_MOD;
			}
		} else {
			color = playerColor;                                // player's car is white
			name = currentConfig.userName;                    // and plain
			car = new Car(currentConfig.car, 1);             // what the player wants
		}
	}
	
	/// <summary>
	/// Parses text in the layout ToString writes: name, color, isAI, the four skill values, then
	/// the car brand as an integer and a float passed to the Car constructor. A semicolon inside
	/// the name would shift every later field.
	/// </summary>
	public Driver(string d) {
		string[] v = d.Split(';');
		name = v[0];
		// Drops the first five characters and the last one of the color text, then splits what is
		// left on commas into red, green, blue and alpha.
		string[] c = v[1].Substring(5, v[1].Length - 6).Split(',');
		color = new Color(float.Parse(c[0]), float.Parse(c[1]), float.Parse(c[2]), float.Parse(c[3]));
		isAI = bool.Parse(v[2]);
		turningReflexes = int.Parse(v[3]);
		turningSkill = float.Parse(v[4]);
		drivingSkill = float.Parse(v[5]);
		startReflexes = int.Parse(v[6]);
		car = new Car((CarBrand) int.Parse(v[7]), float.Parse(v[8]));
	}

	/// <summary>
	/// The parser above depends on the color text having a five-character prefix and a
	/// one-character suffix, and on the car's text giving two semicolon-separated fields.
	/// </summary>
	public override string ToString() {
		return name + ";" + color + ";" + isAI + ";" + turningReflexes + ";" + turningSkill + ";" + drivingSkill + ";" + startReflexes + ";" + car;
	}
}
