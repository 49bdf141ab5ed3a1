/*
 * Turns plain display lines into one Unity rich-text string, using styled spans recorded as a
 * start index, an end index and kind bits for each line in fixed arrays of lines × span slots.
 * Init marks every slot empty. SetStart and SetEnd are then called in pairs while text is written,
 * SetLineReturn is called when the lines scroll up one, and SetMessage builds the result. The slot
 * index nowCount is shared by all lines, so a span may start on one line and end on a later one.
 */
using UnityEngine;

public struct sRichText {
	public readonly int LINE_LENGTH;
	public readonly int CHANGE_LENGTH;
	public int nowCount;
	public int[,] changeStart;		// the index in the line where the tag starts
	public int[,] changeEnd;		// the index in the line where the tag ends
	public int[,] changeKind;		// the kind of tag as bit flags (1 color, 2 bold, 4 italic, 8 size)
	public int[,] changeColor;		// the color number
	public int[,] changeSize;		// the size

	/// <summary>
	/// The arrays start zero-filled, and SetMessage would read that as a span starting at index 0,
	/// so Init must run before use.
	/// </summary>
	public sRichText( int _line, int _length ) {
		LINE_LENGTH = _line;
		CHANGE_LENGTH = _length;
		nowCount = 0;
		changeStart = new int[LINE_LENGTH, CHANGE_LENGTH];
		changeEnd = new int[LINE_LENGTH, CHANGE_LENGTH];
		changeColor = new int[LINE_LENGTH, CHANGE_LENGTH];
		changeSize = new int[LINE_LENGTH, CHANGE_LENGTH];
		changeKind = new int[LINE_LENGTH, CHANGE_LENGTH];
	}

	public void Init() {
		nowCount = 0;
		for( int j = 0; j < LINE_LENGTH; j++ ) {
			for( int i = 0; i < CHANGE_LENGTH; i++ ) {
				changeStart[j,i] = -1;
				changeEnd[j,i] = -1;
				changeColor[j,i] = -1;
				changeSize[j,i] = -1;
				changeKind[j,i] = 0;
			}
		}
	}

	/// <summary>
	/// The slot does not advance until SetEnd. Because kinds are ORed in, kind 1 followed by kind 2
	/// gives 3 (color and bold), while the start index is the one from the last call.
	/// </summary>
	public void SetStart( int _kind, int _line, int _index, int _value = -1 ) {
		if( nowCount >= CHANGE_LENGTH ) {
			return;
		}
		changeStart[_line,nowCount] =  _index;
		changeKind[_line,nowCount] |=  _kind;
		// The value is stored only for kind exactly 1 or 8; any other kind value stores no color
		// or size.
		if( _kind == 1 ) {
			changeColor[_line,nowCount] =  _value;
		}
		else if( _kind == 8 ) {
			changeSize[_line,nowCount] =  _value;
		}
	}

	public void SetEnd( int _line, int _index ) {
		// Once every slot has been closed, further starts and ends are ignored.
		if( nowCount >= CHANGE_LENGTH ) {
			return;
		}
		changeEnd[_line,nowCount] =  _index;
		nowCount++;
	}

	public void SetLineReturn() {
		for( int j = 0; j < LINE_LENGTH - 1; j++ ) {
			for( int i = 0; i < CHANGE_LENGTH; i++ ) {
				if( changeStart[j,i] >= 0 && changeEnd[j,i] == -1 ) {
					changeStart[j+1,i] = 0;
					changeColor[j+1,i] = changeColor[j,i];
					changeSize[j+1,i] = changeSize[j,i];
					changeKind[j+1,i] = changeKind[j,i];
				}
				changeStart[j,i] = changeStart[j+1,i];
				changeEnd[j,i] = changeEnd[j+1,i];
				changeColor[j,i] = changeColor[j+1,i];
				changeSize[j,i] = changeSize[j+1,i];
				changeKind[j,i] = changeKind[j+1,i];
			}
		}
		for( int i = 0; i < CHANGE_LENGTH; i++ ) {
			changeStart[LINE_LENGTH-1,i] = -1;
			changeEnd[LINE_LENGTH-1,i] = -1;
			changeColor[LINE_LENGTH-1,i] = -1;
			changeSize[LINE_LENGTH-1,i] = -1;
			changeKind[LINE_LENGTH-1,i] = 0;
		}
	}

	/// <summary>
	/// _dispString needs at least LINE_LENGTH entries. cnt counts the characters inserted so far on
	/// the line, so the stored indices still point into the plain text. For example, "abcdef" with
	/// a kind-3 span from 1 to 3 becomes "a&lt;color=#…&gt;&lt;b&gt;bc&lt;/b&gt;&lt;/color&gt;def".
	/// </summary>
	public string SetMessage( string[] _dispString ) {
		int j, i;
		string rtnStr = string.Empty;
		string nowLine = string.Empty;
		string addRichText = string.Empty;
		bool isStart = false;
		int cnt;
		int changeLine = 0;
		int changeIdx = 0;

		for( j = 0; j< LINE_LENGTH; j++ ) {
			nowLine = _dispString[j];
			cnt = 0;
			// Scanning resumes at the last opened slot, so a span left open keeps the same slot on
			// the next line.
			for( i = changeIdx; i < CHANGE_LENGTH; i++ ) {
				if( isStart == false ) {
					if( changeStart[j,i] < 0 ) {
						continue;
					}
					addRichText = string.Empty;
					if( (changeKind[j,i] & 1) > 0 ) {
						addRichText += "<color=#"+Util.colorListString[changeColor[j,i]]+">";
					}
					if( (changeKind[j,i] & 2) > 0 ) {
						addRichText += "<b>";
					}
					if( (changeKind[j,i] & 4) > 0 ) {
						addRichText += "<i>";
					}
					if( (changeKind[j,i] & 8) > 0 ) {
						addRichText += "<size="+changeSize[j,i]+">";
					}
					nowLine = nowLine.Insert( changeStart[j,i] + cnt, addRichText );
					changeLine = j;
					changeIdx = i;
					cnt += addRichText.Length;
					isStart = true;
				}
				if( isStart ) {
					// Closing tags are written in the reverse order of the opening tags, so the
					// tags nest correctly.
					if( changeEnd[j,changeIdx] >= 0 ) {
						addRichText = string.Empty;
						if( (changeKind[changeLine,changeIdx] & 8) > 0 ) {
							addRichText += "</size>";
						}
						if( (changeKind[changeLine,changeIdx] & 4) > 0 ) {
							addRichText += "</i>";
						}
						if( (changeKind[changeLine,changeIdx] & 2) > 0 ) {
							addRichText += "</b>";
						}
						if( (changeKind[changeLine,changeIdx] & 1) > 0 ) {
							addRichText += "</color>";
						}
						nowLine = nowLine.Insert( changeEnd[j,changeIdx] + cnt, addRichText );
						cnt += addRichText.Length;
						isStart = false;
					}
					else {
						// With no end on this line, the span stays open into the next line.
						break;
					}
				}
			}
			rtnStr += nowLine;
			if( j == LINE_LENGTH - 1 ) {
				// A span still open after the last line is closed here, so the tags in the output
				// are balanced.
				if( isStart ) {
					addRichText = string.Empty;
					if( (changeKind[changeLine,changeIdx] & 8) > 0 ) {
						addRichText += "</size>";
					}
					if( (changeKind[changeLine,changeIdx] & 4) > 0 ) {
						addRichText += "</i>";
					}
					if( (changeKind[changeLine,changeIdx] & 2) > 0 ) {
						addRichText += "</b>";
					}
					if( (changeKind[changeLine,changeIdx] & 1) > 0 ) {
						addRichText += "</color>";
					}
					rtnStr += addRichText;
				}
			}
			// Every line, including the last, ends with a newline.
			rtnStr += "\n";
		}

		return rtnStr;
	}
}
