// Stand-in for the After Effects importer's layer template and layer type: one layer of a composition and its frames.
using System;
using System.Collections.Generic;

/// <summary>What a layer shows.</summary>
public enum AELayerType { FOOTAGE, COMPOSITION }

/// <summary>
/// One layer of a composition: its index (from 1), the index of its parent layer (0 for none), the footage it shows,
/// the frames it is visible in (inFrame to outFrame, exclusive) and its pose on each frame.
/// </summary>
[Serializable]
public class AELayerTemplate
{
	public string name;
	public int index;
	public int parent;
	public AELayerType type;
	/// <summary>The footage's file name without extension, which is also its sprite's name.</summary>
	public string sourceNoExt;
	public int inFrame;
	public int outFrame = int.MaxValue;
	public List<AEFrameTemplate> frames = new List<AEFrameTemplate>();
	/// <summary>A nested composition's own layers.</summary>
	public List<AELayerTemplate> layers = new List<AELayerTemplate>();

	public int totalFrames { get { return frames.Count; } }

	/// <summary>The frame at the index, clamped to the frames there are; null when there are none.</summary>
	public AEFrameTemplate GetFrame(int i)
	{
		if (frames.Count == 0) return null;
		return frames[Math.Max(0, Math.Min(i, frames.Count - 1))];
	}

	public void SetFrames(List<AEFrameTemplate> newFrames) { frames = newFrames; }

	/// <summary>Makes each frame equal to the one before share that frame's object.</summary>
	public void CompressFrames()
	{
		for (int i = 1; i < frames.Count; i++)
		{
			if (frames[i].SameAs(frames[i - 1])) frames[i] = frames[i - 1];
		}
	}
}
