/*
 * Holds a six-driver tournament: the drivers, their points and total times, the current phase, the
 * player's slot and a powerup flag. A new tournament picks a random player slot and creates the
 * drivers. The string constructor rebuilds a tournament from the text that ToString produces, so
 * both must keep the same format. UpdateResult adds race results by driver name. DriverStanding
 * ranks drivers by points with time as a tie break, and PlayerQualified and PlayerWon both use
 * that ranking.
 */
using UnityEngine;
using System;

/*
 This class holds tournament data and performs needed operations
 on it. It is stored in the PlayerPrefs database.
*/
public class Tournament {
	//Inner result class that implements IComparable interface
	public class Result : IComparable {
		public int points;
		//it is actually used for the tie breaker
		public float time;
		
		public Result() {
		}
		
		/// <summary>
		/// Orders by points ascending and, when points are equal, puts the slower time first, so that
		/// the reversed order ranks the faster driver higher. The argument is cast without a check, so
		/// a non-Result argument throws.
		/// </summary>
		public int CompareTo( object r ) {
			if ( points == ((Result)r).points ) {
				return ((Result)r).time.CompareTo(time);
			}
			return points.CompareTo(((Result)r).points);
		}
	}

	public static int PHASES = 4;
	
	public static Track[] TOUR_TRACKS = {
		Track.Dockyard,
		Track.Blight,
		Track.Factory,
		Track.Canyon
	};
	
	/// <summary>
	/// Read by PlayerQualified with the phase as index: the player must be in the top 5 after phase
	/// 1 and the top 4 after phases 2 and 3.
	/// </summary>
	public static int[] PHASE_CARS = {
		6, 5, 4, 4
	};
	
	public static int LAPS_NO = 2;
	
	/// <summary>
	/// Points per finishing position, with index 0 for first place. UpdateResult indexes it with
	/// the given position, so that position must be 0 to 7.
	/// </summary>
	public static int[] SCORING = {
		10, 8, 6, 5, 4, 3, 2, 1
	};
	//set only during the first tournament phase
	//each other time it is served as a persistent player id
	public Driver[] drivers;
	//results are serialized and saved into PlayerPrefs at the
	//end of each phase
	public Result[] results;
	//here the tournament phase (for the player) is determined
	//is from 1 to PHASES
	public int phase;
	public int playerNumber;
	//if true, the player used powerup the next race,
	//if false, any other driver will use it randomly
	//cannot be reset during the phase!
	//otherwise players could cheat
	//NOTE: unity3d can't serialize stuff that derives
	//from IComparable interface..soooo passing a string returned from ToString
	public bool playerUsedPowerup;

	public Tournament( CurrentConfig currentConfig ) {
		// The int overload of Random.Range excludes the max, so the slot is 0 to 5. Every other
		// slot passes true as the second Driver argument. The phase stays 0 here.
		playerNumber = UnityEngine.Random.Range( 0, 6 );
		Driver.shuffleNames();
		drivers = new Driver[6];
		results = new Result[6];
		for ( int i=0; i<6; i++ ) {
			drivers[i] = new Driver( i, i!=playerNumber, currentConfig );
			results[i] = new Result();
		}
	}
	
	public Tournament( string t ) {
		// An empty string leaves drivers and results null. Otherwise the text reads like
		// "2;3;T#<driver>$18;123.4#..." with six driver entries, so driver strings must not
		// contain '#' or '$'.
		if ( t != String.Empty ) {
			//1st split is between driver definitions
			//and result string
			string[] split1 = t.Split('#');
			//from the last result string we get phase and player id
			phase = Int32.Parse(split1[0].Split(';')[0]);
			playerNumber = Int32.Parse(split1[0].Split(';')[1]);
			playerUsedPowerup = split1[0].Split(';')[2] == "T";
			drivers = new Driver[6];
			results = new Result[6];
			for ( int i=0; i<6; i++ ) {
				drivers[i] = new Driver( split1[i+1].Split('$')[0] );
				results[i] = new Result();
				//again, we split the result string, from the 2nd part of
				//the split above
				results[i].points =
					Int32.Parse(split1[i+1].Split('$')[1].Split(';')[0]);
				results[i].time =
					Single.Parse(split1[i+1].Split('$')[1].Split(';')[1]);
			
			}
		}
	}
	
	public override string ToString() {
		//string representation serializes into tournament class members phase
		//and playerNumber members, then for each driver,
		//driver and a result are serialized.
		//fields are separated by semicolons,
		//each driver entry is preceded by #,
		//driver and result string are separated
		//by $
		string s = phase.ToString()+";"+playerNumber+";"+(playerUsedPowerup?"T":"F");
		for ( int i=0; i<drivers.Length; i++ ) {
			s+="#"+drivers[i]+"$"+
				results[i].points+";"+results[i].time;
		}
		return s;
	}
	//returns sorted positions of drivers, from 1st to 6th:
	public int[] DriverStanding() {
		// Works on copies so the stored order is kept. Array.Sort with keys and items moves
		// driverNums together with res2.
		Result[] res2 = new Result[results.Length];
		int[] driverNums = new int[results.Length];
		for ( int i=0; i<results.Length; i++ ) {
			res2[i] = new Result();
			res2[i].points = results[i].points;
			res2[i].time = results[i].time;
			driverNums[i] = i;
		}
		Array.Sort(res2, driverNums);
		// Reversing the ascending sort puts the leader first. Example: points [10,18,6] sort to
		// keys [6,10,18] with indices [2,0,1], which reverse to [1,0,2].
		Array.Reverse(driverNums);
		return driverNums;
	}
	
	/// <summary>
	/// Only the first driver with a matching name is updated. An unknown name changes nothing.
	/// </summary>
	public void UpdateResult( string driverName, int position, float phaseTotalTime ) {
		for ( int i=0; i<drivers.Length; i++) {
			if ( drivers[i].name == driverName ) {
				results[i].points += SCORING[position];
				results[i].time += phaseTotalTime;
				break;
			}
		}
	}
	
	public int GetPoints( string driverName ) {
		for ( int i=0; i<drivers.Length; i++) {
			if ( drivers[i].name == driverName ) {
				return results[i].points;
			}
		}
		return 0;
	}
	
	public bool PlayerQualified() {
		// At the final phase PlayerQualified always returns false; PlayerWon checks that phase
		// instead.
		if ( phase == PHASES) return false;
		int[] driverStanding = DriverStanding();
		for (int position=0; position < PHASE_CARS[phase]; position++) {
			if ( driverStanding[position] == playerNumber ) return true;
		}
		return false;	
	}
	
	public bool PlayerWon() {
		return phase == PHASES && DriverStanding()[0] == playerNumber;
	}
}
