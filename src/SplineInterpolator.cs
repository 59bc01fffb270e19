/*
 * Flies its transform through a list of points, each with a position, a rotation and a time, on a
 * Catmull-Rom curve that passes every point at its time, turning evenly (Quaternion.Lerp) between the rotations.
 * Reset takes the number of points, the captions, the time over which the captions are shown one
 * after another (each fading in and out in an equal share of it) and the info text shown during
 * the whole flight. AddPoint sets point i (past the count given to Reset it is added). At the last
 * point's time the callback runs once and the captions go (ONCE), or the flight starts over (LOOP).
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineInterpolator : MonoBehaviour
{
	private class SplineNode
	{
		public Vector3 point;
		public Quaternion rot;
		public float time;
		public Vector2 easeIO;
	}

	private List<SplineNode> mNodes = new List<SplineNode>();
	private GUIText[] mTexts;
	private GUIText mInfoText;
	private float mTextsDuration;

	private OnEndCallback mOnEndCallback;
	private bool mRotations;
	private eWrapMode mWrapMode;
	private float mCurrentTime;
	private bool mRunning = false;

	public void Reset(int numPoints, GUIText[] texts, float textsDuration, GUIText infoText)
	{
		mNodes = new List<SplineNode>(numPoints);
		mTexts = texts;
		mTextsDuration = textsDuration;
		mInfoText = infoText;
		mRunning = false;
	}

	/// easeInOut is the part of the curve between this point and the next one that is covered
	/// from this point's time to the next one's: (0, 1) is all of it at an even pace.
	public void AddPoint(int index, Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
	{
		SplineNode node = new SplineNode();
		node.point = pos;
		node.rot = quat;
		node.time = timeInSeconds;
		node.easeIO = easeInOut;
		if (index < mNodes.Count) {
			mNodes[index] = node;
		} else {
			mNodes.Add(node);
		}
	}

	public void StartInterpolation(OnEndCallback endCallback, bool rotations, eWrapMode mode)
	{
		mOnEndCallback = endCallback;
		mRotations = rotations;
		mWrapMode = mode;
		mCurrentTime = 0.0f;
		mRunning = true;
		if (mInfoText != null) {
			mInfoText.enabled = true;
		}
		Move();
	}

	void Update()
	{
		if (!mRunning) return;
		mCurrentTime += Time.deltaTime;
		float endTime = mNodes[mNodes.Count - 1].time;
		if (mCurrentTime >= endTime && mWrapMode == eWrapMode.LOOP && endTime > 0.0f) {
			mCurrentTime -= endTime;
		}
		Move();
		if (mCurrentTime >= endTime && mWrapMode == eWrapMode.ONCE) {
			mRunning = false;
			HideTexts();
			if (mOnEndCallback != null) {
				mOnEndCallback();
			}
		}
	}

	// Skipped flight (the component switched off): the captions go with it.
	void OnDisable()
	{
		if (mRunning) {
			mRunning = false;
			HideTexts();
		}
	}

	private void Move()
	{
		int last = mNodes.Count - 1;
		float t = Mathf.Min(mCurrentTime, mNodes[last].time);
		int i = 0;
		while (i < last - 1 && t >= mNodes[i + 1].time) {
			i++;
		}
		if (last == 0) {
			transform.position = mNodes[0].point;
			if (mRotations) transform.rotation = mNodes[0].rot;
		} else {
			float span = mNodes[i + 1].time - mNodes[i].time;
			float u = span > 0.0f ? Mathf.Clamp01((t - mNodes[i].time) / span) : 1.0f;
			u = Mathf.Lerp(mNodes[i].easeIO.x, mNodes[i].easeIO.y, u);
			Vector3 p0 = mNodes[i > 0 ? i - 1 : 0].point;
			Vector3 p1 = mNodes[i].point;
			Vector3 p2 = mNodes[i + 1].point;
			Vector3 p3 = mNodes[i + 2 < last ? i + 2 : last].point;
			transform.position = 0.5f * (2.0f * p1 + (p2 - p0) * u
				+ (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * (u * u)
				+ (3.0f * p1 - p0 - 3.0f * p2 + p3) * (u * u * u));
			if (mRotations) {
				transform.rotation = Quaternion.Lerp(mNodes[i].rot, mNodes[i + 1].rot, u);
			}
		}
		ShowTexts(mCurrentTime);
	}

	// Caption k has the k-th equal share of the captions' time: it fades in over the first
	// quarter of its share and out over the last quarter; past the time no caption is shown.
	private void ShowTexts(float t)
	{
		if (mTexts == null || mTexts.Length == 0) return;
		float share = mTextsDuration / mTexts.Length;
		int current = share > 0.0f ? (int)(t / share) : mTexts.Length;
		for (int k = 0; k < mTexts.Length; k++) {
			mTexts[k].enabled = k == current;
		}
		if (current < mTexts.Length) {
			float local = (t - current * share) / share;
			Color c = mTexts[current].material.color;
			c.a = Mathf.Clamp01(Mathf.Min(local, 1.0f - local) * 4.0f);
			mTexts[current].material.color = c;
		}
	}

	private void HideTexts()
	{
		if (mTexts != null) {
			for (int k = 0; k < mTexts.Length; k++) {
				mTexts[k].enabled = false;
			}
		}
		if (mInfoText != null) {
			mInfoText.enabled = false;
		}
	}
}
