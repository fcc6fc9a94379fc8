/*
 * Compact, serializable storage for a vertex animation: each frame's vertices become indices into
 * one table of unique positions, and those positions are quantized to integers. Converting from a
 * MeshFrameData array builds the table, the flat per-frame index list and the integer encodings.
 * Converting back rebuilds one MeshFrameData per frame from the indices. Every frame is assumed to
 * have as many vertices as the first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DeltaCompressedFrameData {
	[HideInInspector]
	public ushort[] positionsUShort;
	[HideInInspector]
	public uint[] positions;
	[HideInInspector]
	public int[] frameIndexes;
    [HideInInspector]
    public int[] compatibilityPositions;
	public int vertLength;
    /// <summary>
    /// Scale copied into accuracy at encode time; the instance field keeps the value the data was
    /// encoded with, so decoding uses that value even if this static changes.
    /// </summary>
    public static float compressionAccuracy = 1000f;
    public float accuracy = 1000f;

    /// <summary>
    /// Added to every coordinate before scaling so negative values become non-negative unsigned
    /// integers, and subtracted again on decode.
    /// </summary>
    public int sizeOffset = 1;



    public static implicit operator MeshFrameData[](DeltaCompressedFrameData s) {
        // Frame count comes from the flat index array: 300 indices with vertLength 100 gives 3
        // frames.
        MeshFrameData[] _frames = new MeshFrameData[s.frameIndexes.Length / s.vertLength];
        bool _useUShort = s.positionsUShort != null && s.positionsUShort.Length > 0;
        // Rebuilds the unsigned table from the int copy; together with _useUShort being set to
        // false below, decoding always reads compatibilityPositions.
        s.positions = new uint[s.compatibilityPositions.Length];
        for (int k = 0; k < s.compatibilityPositions.Length; k++)
        {
            s.positions[k] = (uint)s.compatibilityPositions[k];
        }
        _useUShort = false;
        for(int i = 0; i < _frames.Length; i++) {
            Vector3[] _verts = new Vector3[s.vertLength];
            for(int j=0;j<_verts.Length;j++) {
                Vector3 _pos = Vector3.zero;
                // Each index refers to a position triple, so it is multiplied by 3 to reach the x
                // component.
                int _index = s.frameIndexes[i * s.vertLength + j] * 3;
                int _x = _index, _y = _index + 1, _z = _index + 2;
                if(_useUShort) {
                    _pos.x = s.positionsUShort[_x] / s.accuracy;
                    _pos.y = s.positionsUShort[_y] / s.accuracy;
                    _pos.z = s.positionsUShort[_z] / s.accuracy;
                } else {
                    _pos.x = s.positions[_x] / s.accuracy;
                    _pos.y = s.positions[_y] / s.accuracy;
                    _pos.z = s.positions[_z] / s.accuracy;
                }
                _pos.x -= s.sizeOffset;
                _pos.y -= s.sizeOffset;
                _pos.z -= s.sizeOffset;
                _verts[j] = _pos;
            }
            _frames[i] = new MeshFrameData();
            _frames[i].SetVerts(_verts);
        }
        return _frames;
    }
	public static implicit operator DeltaCompressedFrameData(MeshFrameData[] frames) {
		// Empty input gives an instance with vertLength 0 and null arrays.
		if(frames.Length == 0)
			return new DeltaCompressedFrameData();
		DeltaCompressedFrameData _frame = new DeltaCompressedFrameData() {
			vertLength = frames[0].verts.Length,
			frameIndexes = new int[frames[0].verts.Length * frames.Length],
			accuracy = compressionAccuracy
		};
		List<Vector3> _positions = new List<Vector3>();
		Dictionary<Vector3, int> _indexes = new Dictionary<Vector3, int>();
        int maxNumber = 1;
        
		for(int i = 0; i < frames.Length; i++) {
			for(int j=0;j<frames[i].verts.Length;j++) {
				Vector3 _vert = frames[i].verts[j];
				// Identical positions, within a frame or across frames, share one table entry,
				// which is where the saving comes from.
				if(!_indexes.ContainsKey(_vert)) {
					_indexes.Add(_vert,_positions.Count);
					_positions.Add(frames[i].verts[j]);

                    // maxNumber grows by powers of ten until it is at least the largest absolute
                    // coordinate seen; a largest value of 37.5 gives 100.
                    while (Mathf.Abs(frames[i].verts[j].x) > maxNumber)
                    {
                        maxNumber *= 10;
                    }

                    while (Mathf.Abs(frames[i].verts[j].y) > maxNumber)
                    {
                        maxNumber *= 10;
                    }
                    while (Mathf.Abs(frames[i].verts[j].z) > maxNumber)
                    {
                        maxNumber *= 10;
                    }
				}
				_frame.frameIndexes[i * _frame.vertLength + j] = _indexes[_vert];
			}
		}
        _frame.sizeOffset = maxNumber;
        bool _useUShort = true;
        _frame.positions = new uint[_positions.Count * 3];
		for(int i=0;i<_positions.Count;i++) {
			// With an offset of 10 and an accuracy of 1000, x = -3.2 becomes (-3.2 + 10) * 1000 =
			// 6800.
			_frame.positions[i * 3] = (uint)((_positions[i].x + _frame.sizeOffset) * _frame.accuracy);
            _frame.positions[i * 3 + 1] = (uint)((_positions[i].y + _frame.sizeOffset) * _frame.accuracy);
            _frame.positions[i * 3 + 2] = (uint)((_positions[i].z + _frame.sizeOffset) * _frame.accuracy);
            // As soon as any component exceeds 65535, the ushort encoding is abandoned for the
            // whole table.
            if (_useUShort)
            {
                if (_frame.positions[i * 3] > ushort.MaxValue)
                {
                    _useUShort = false;
                }
                else if(_frame.positions[i*3+1]>ushort.MaxValue)
                {
                    _useUShort = false;
                }
                else if (_frame.positions[i * 3 + 2] > ushort.MaxValue)
                {
                    _useUShort = false;
                }
            }
		}
        // Int copy of the table, filled before positions may be cleared; this is the array the
        // decoder reads.
        _frame.compatibilityPositions = new int[_frame.positions.Length];
        for (int i = 0; i < _frame.positions.Length; i++)
        {
            _frame.compatibilityPositions[i] = (int)_frame.positions[i];
        }
        if(_useUShort) {
            _frame.positionsUShort = new ushort[_frame.positions.Length];
            for(int i=0;i<_frame.positions.Length;i++) {
                _frame.positionsUShort[i] = (ushort)_frame.positions[i];
            }
            // When ushort data is kept the uint table is dropped, while the int copy still holds
            // the same values.
            _frame.positions = null;
        }
		return _frame;
	}
}
