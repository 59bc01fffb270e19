/*
 * Records a car's path as timed position and rotation samples, replays a saved path on a ghost
 * car, and turns a recorded path into text spread over many physics steps. Each FixedUpdate does
 * one of three things, checked in the order play, record, saveIt. Recording fills three parallel
 * arrays of TRACK_LENGTH entries. ConcurrectSerialize stops recording and starts saving, and the
 * text it builds is the same layout Deserialize reads back for playback.
 */
using UnityEngine;
using System.Collections;

public class GhostScript : MonoBehaviour
{
	public const int TRACK_LENGTH = 2 * 1024;
	private const int RECORD_FRAME_SKIP = 4;
	private const int MAX_CHUNKS = 45;
	[HideInInspector]
	public bool record;
	[HideInInspector]
	public bool play;
	[HideInInspector]
	public string playTrack;
	[HideInInspector]
	public bool ceasedTracking = false;
	private CarScript cs;
	private Vector3[] positionTrack;
	private Quaternion[] rotationTrack;
	private float[] timestampTrack;
	private int cnt;
	private int chunksCnt;
	private bool saveIt;
	[HideInInspector]
	public string concOutput = string.Empty;
	private CurrentConfig currentConfig;
	
	private float totalTime;
	private float savingT0;
	private int frameCnt;
	
	/// <summary>
	/// The flags are set by the code that adds this component before Start runs, and AI cars never
	/// record or play. If no CarScript is found, cs stays null and the flags alone decide the mode.
	/// </summary>
	private void Start() {
		cs = transform.GetComponent(typeof(CarScript)) as CarScript;
		if (cs != null && cs.isAI) {

			record = false;
			play = false;
			return;
		}
		if (record) {
			positionTrack = new Vector3[TRACK_LENGTH];
			rotationTrack = new Quaternion[TRACK_LENGTH];
			timestampTrack = new float[TRACK_LENGTH];
			Debug.Log("Setting [" + transform.name + "] ghost script to RECORDING.");
		} else if (play) {
			Debug.Log("Setting [" + transform.name + "] ghost script to PLAY.");
			Deserialize(playTrack);
			// Playback starts with cnt at 1 so that samples cnt−1 and cnt form the first
			// interpolation pair.
			cnt = 1;
		}
	}
	
	private void FixedUpdate() {
		if (play && cnt < timestampTrack.Length) {
			// track is deserialized and replayed
			float now = Time.timeSinceLevelLoad;
			// Before the first sample's time, the ghost waits at its first position.
			if (now < timestampTrack[0]) {
				transform.position = positionTrack[0];
				return;
			}
			// Advances to the first sample later than now, stopping at the last one. Lerp clamps
			// the ratio, so after the final sample the ghost holds its last pose.
			while (cnt < timestampTrack.Length - 1 && timestampTrack[cnt] <= now) { cnt++; }
			
			float ratio = (now - timestampTrack[cnt - 1]) / (timestampTrack[cnt] - timestampTrack[cnt - 1]);
			
			transform.position = Vector3.Lerp(positionTrack[cnt - 1], positionTrack[cnt], ratio);
			transform.rotation = Quaternion.Lerp(rotationTrack[cnt - 1], rotationTrack[cnt], ratio);				
		} else if (record) {
		    // track is recorded
			if (frameCnt % RECORD_FRAME_SKIP == 0) {
				UpdateGhostTrack();
			}
			frameCnt++;
		} else if (saveIt){
			// track is serialized and saved
			float temp = Time.realtimeSinceStartup;
			// Each call creates a fresh enumerator and runs it only up to its first yield, so one
			// chunk is written per physics step. Progress is kept in chunksCnt, not in the
			// enumerator.
			SerializeChunk().MoveNext();
			Debug.Log("SER CHNK took " + (Time.realtimeSinceStartup - temp));
 		}
	}
	
	private void UpdateGhostTrack() {
		// Once the buffer is full, further samples are dropped.
		if (cnt < TRACK_LENGTH) {
			positionTrack[cnt] = transform.position;
			rotationTrack[cnt] = transform.rotation;
			timestampTrack[cnt] = Time.timeSinceLevelLoad;
			cnt++;
		}
	}

	/// <summary>
	/// False once the buffer has filled, so a run longer than TRACK_LENGTH samples is reported as
	/// not recorded.
	/// </summary>
	public bool Recorded() {
		return record && cnt < TRACK_LENGTH;
	}
	
	// serialize and save current ghost to player file
	// must be approached carefully to not overload the processor with the serialization proc
	// look at it as if it were fixed update...
	public void ConcurrectSerialize(CurrentConfig cc, float totalRecordTime) {
		currentConfig = cc;
		totalTime = totalRecordTime;
		record = false;
		saveIt = true;
		savingT0 = Time.realtimeSinceStartup;
	}
	
	private IEnumerator SerializeChunk() {
		// Integer division: with cnt 1000 the chunk length is 22. Chunks 0 to 44 write samples 0
		// to 989, and the call with chunksCnt 45 writes 990 to 999 and saves.
		int chunkLen = cnt / MAX_CHUNKS;
		if (chunksCnt == 0) {
			// The text starts with the sample count, which Deserialize reads first.
			concOutput = cnt.ToString();
			Debug.Log("CONC SRL: starting serialization with cnt=" + cnt + " chunk length: " + chunkLen);
		}
		if (chunksCnt < MAX_CHUNKS) {
			for (int i = chunksCnt * chunkLen; i < (chunksCnt + 1) * chunkLen; i++) {
				// Each record is a timestamp, a position and Euler angles, with the vectors
				// written in their parentheses. Deserialize strips those and expects seven
				// comma-separated numbers.
				concOutput += ";" + timestampTrack[i] + "," + positionTrack[i] + "," + rotationTrack[i].eulerAngles;
			}
			chunksCnt++;
			yield return new WaitForFixedUpdate();
		} else if (chunksCnt == MAX_CHUNKS) {
			Debug.Log("CONC SRL: handling the last chunk.");
			for (int i = chunksCnt * chunkLen; i < cnt; i++) {
				concOutput += ";" + timestampTrack[i] + "," + positionTrack[i] + "," + rotationTrack[i].eulerAngles;
			}
			float t0 = Time.realtimeSinceStartup;
			currentConfig.SaveGhost(totalTime, concOutput);
			Debug.Log("LOCAL GHOST SAVE took " + (Time.realtimeSinceStartup - t0));
			t0 = Time.realtimeSinceStartup;
			// After the local save, the same text and time are passed to the player car's input
			// script for a remote save.
			cs.start.gs.playerCarScript.ins.SetupGhostForSave(concOutput, totalTime);
			Debug.Log("OF REMOTE GHOST SAVE took " + (Time.realtimeSinceStartup - t0));
			saveIt = false;
			Debug.Log("ENTIRE SnS PROCEDURE took " + (Time.realtimeSinceStartup - savingT0));
			yield break;
		}
		yield break;
	}
	
	public void Deserialize(string input) {
		string[] trackChunks = input.Split(';');
		int trackLen = int.Parse(trackChunks[0]);
		Debug.Log("Deserializing ghost track of " + trackLen + " records from " + input.Length + " CHAR string.");
		positionTrack = new Vector3[trackLen];
		rotationTrack = new Quaternion[trackLen];
		timestampTrack = new float[trackLen];
		for (int i = 0; i < trackLen; i++) {
			string[] vals = trackChunks[i + 1].Replace("(", null).Replace(")", null).Split(","[0]);
			timestampTrack[i] = float.Parse(vals[0]);
			positionTrack[i] = new Vector3(float.Parse(vals[1]), float.Parse(vals[2]), float.Parse(vals[3]));
			// Rotations are rebuilt from the stored Euler angles.
			rotationTrack[i] = Quaternion.Euler(float.Parse(vals[4]), float.Parse(vals[5]), float.Parse(vals[6]));
		}
	}
}
