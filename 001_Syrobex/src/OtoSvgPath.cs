/*
 * Parses the d attribute of an SVG path element into line segments and quadratic and cubic Bézier
 * curves, stored as the Curve array of Path. ReadPathData first rewrites the string so that
 * command letters, signed numbers and separators become space-separated tokens. It then consumes
 * the token queue command by command. Each command reads its coordinate groups repeatedly while
 * the next token parses as a float. The current end point and the last control points carry over
 * between commands, so relative coordinates and shorthand curves can use them. Command letters map
 * to COMMAND through a dictionary filled once by the static constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using OtoVectorPathData;

public class OtoSvgPath {

	// =================================
	//
	// =================================
	public enum COMMAND
	{
		/// <summary>
		/// Returned for any token not in the command dictionary, numbers included.
		/// </summary>
		INVALID,
		MOVE_TO,
		CLOSE_PATH,
		LINE_TO,
		HORIZONTAL_LINE_TO,
		VERTICAL_LINE_TO,
		CUBIC_CURVE_TO,
		SHORTHAND_CUBIC_CURVE_TO,
		QUADRATIC_CURVE_TO,
		SHORTHAND_QUADRATIC_CURVE_TO,
		ELLIPTICAL_ARC,
	}

	// =================================
	// 
	// =================================
	protected static Dictionary< string, COMMAND > _commandDict;

	// =================================
	// 
	// =================================
	public OtoVectorPathData.Path Path;

	// =================================
	// 
	// =================================
	public OtoSvgPath() {
		// Defaults are a white stroke, width 1, and an empty path until ReadPathData fills its
		// curves.
		this.StrokeColor = Color.white;
		this.StrokeWidth = 1;
		this.Path = new Path();
	}

	// =================================
	// 
	// =================================
	public Color StrokeColor { get; set; }

	// =================================
	// 
	// =================================
	public int StrokeWidth { get; set; }

	// =================================
	// 
	// =================================
	public static Point ToPoint( Vector2 v ) {
		return new Point
		{
			x = v.x,
			y = v.y,
		};
	}

	// =================================
	// 
	// =================================
	public static Curve CreateLineSegment( Vector2 start, Vector2 end ) {
		Curve curve;
		curve = new Curve();
		curve.type = CURVE_TYPE.LINE_SEGMENT;
		// Coordinates go in drawing order: start, then any control points, then end. That gives 2,
		// 3 or 4 points for a line, quadratic or cubic curve.
		curve.coords = new Point[ 2 ];
		curve.coords[ 0 ] = ToPoint( start );
		curve.coords[ 1 ] = ToPoint( end );

		return curve;
	}

	// =================================
	// 
	// =================================
	public static Curve CreateSegmentedLine( Vector2[] points ) {
		Curve curve;
		curve = new Curve();
		curve.type = CURVE_TYPE.SEGMENTED_LINE;

		Point[] coords = new Point[ points.Length ];
		for( int i=0; i < points.Length; ++i ) {
			coords[ i ] = ToPoint( points[ i ] );
		}
		curve.coords = coords;

		return curve;
	}

	// =================================
	// 
	// =================================
	public static Curve CreateQuadraticBezierCurve( Vector2 start, Vector2 control0, Vector2 end ) {
		Curve curve;
		curve = new Curve();
		curve.type = CURVE_TYPE.QUADRATIC_BEZIER_CURVE;
		curve.coords = new Point[ 3 ];
		curve.coords[ 0 ] = ToPoint( start );
		curve.coords[ 1 ] = ToPoint( control0 );
		curve.coords[ 2 ] = ToPoint( end );

		return curve;
	}

	// =================================
	// 
	// =================================
	public static Curve CreateCubicBezierCurve( Vector2 start, Vector2 control0, Vector2 control1, Vector2 end ) {
		Curve curve;
		curve = new Curve();
		curve.type = CURVE_TYPE.CUBIC_BEZIER_CURVE;
		curve.coords = new Point[ 4 ];
		curve.coords[ 0 ] = ToPoint( start );
		curve.coords[ 1 ] = ToPoint( control0 );
		curve.coords[ 2 ] = ToPoint( control1 );
		curve.coords[ 3 ] = ToPoint( end );

		return curve;
	}

	// =================================
	// 
	// =================================
	public void Read( XmlElement path ) {
		if( path.HasAttribute( "stroke" ) ) {
		}
		
		if( path.HasAttribute( "width" ) ) {
		}

		// Only the d attribute contributes geometry; a call with it replaces the curves of any
		// earlier read.
		if( path.HasAttribute( "d" ) ) {
			string attrib = path.GetAttribute( "d" );

			ReadPathData( attrib );
		}
	}

	// =================================
	// 
	// =================================
	public static bool IsCommand( string token ) {
		return ( ParseAsCommand( token ) != COMMAND.INVALID );
	}

	// =================================
	// 
	// =================================
	public static bool IsCommandWithRelativeCoord( string token ) {
		// Relative forms are lower-case command letters such as l or c. A lower-case token that is
		// not a command, such as e, does not count as relative.
		bool is_relative = ( token.Length > 0 && char.IsLower( token[ 0 ] ) );
		return IsCommand( token ) && is_relative;
	}

	// =================================
	// 
	// =================================
	public static COMMAND ParseAsCommand( string token ) {
		COMMAND cmd;
		string upper = token.ToUpper();
		// Dictionary keys are upper case only, so the token is upper-cased first and m and M map
		// to the same command.
		if( _commandDict.ContainsKey( upper ) ) {
			cmd = _commandDict[ upper ];
		} else {
			cmd = COMMAND.INVALID;
		}

		return cmd;
	}

	// =================================
	// 
	// =================================
	public static COMMAND ReadCommand( Queue< string > tokens ) {
		// Consumes a token whether or not it is a command, so an unexpected number is dropped
		// rather than stalling the parse.
		string token = tokens.Dequeue();
		COMMAND cmd = ParseAsCommand( token );

		return cmd;
	}

	// =================================
	// 
	// =================================
	public static bool IsFloat( string token ) {
		return( ! float.IsNaN( ParseAsFloat( token ) ) );
	}

	// =================================
	// 
	// =================================
	public static float ParseAsFloat( string token ) {
		try {
			// The invariant culture makes the dot the decimal separator whatever the system
			// locale; a malformed token gives NaN instead of throwing.
			return float.Parse( token, System.Globalization.CultureInfo.InvariantCulture );
		} catch( FormatException ) {
			return float.NaN;
		}
	}

	// =================================
	// 
	// =================================
	public static float ReadFloat( Queue< string > tokens ) {
		string token = tokens.Dequeue();
		float num = ParseAsFloat( token );

		return num;
	}

	// =================================
	// 
	// =================================
	public static bool FloatIsReadyToReadFrom( Queue< string > tokens ) {
		// An empty queue ends the repeat loops of all commands, which is how the last group of a
		// path stops.
		if( tokens.Count == 0 ) {
			return false;
		}

		string token = tokens.Peek();

		return IsFloat( token );
	}

	// =================================
	// 
	// =================================
	public static Vector2 ReadCoord( Queue< string > tokens ) {
		float x = ReadFloat( tokens );
		float y = ReadFloat( tokens );

		return new Vector2( x, y );
	}

	// =================================
	// 
	// =================================
	public void ReadPathData( string d ) {
		// Command letters exclude e and E so the exponent in a number like 1e-5 is not split off
		// as a command.
		var regexCommand = new Regex(   "([a-df-zA-DF-Z])" );
		// A sign starts a new number unless it follows an exponent marker: 10-5 becomes 10 -5,
		// while 1e-5 is left intact.
		var regexFloat   = new Regex(   "(?<![eE])([-+])" );

		d = regexCommand.Replace( d, " $1 " );
		d = regexFloat.Replace( d, " $1" );
		// Commas and runs of whitespace collapse to single spaces; after trimming, Split with no
		// separators breaks on whitespace. For example M10,20l5-5 becomes the tokens M 10 20 l 5
		// -5.
		d = new Regex( "[,\\s]+" ).Replace( d, " " );
		d = d.Trim();

		Queue< string > tokens = new Queue< string >( d.Split( new char[]{} ) );

		List< Curve > curves = new List< Curve >();
		// These persist across commands: end is the current point, and control0 and control1 hold
		// the last control points used for shorthand reflection.
		Vector2 control0 = Vector2.zero;
		Vector2 control1 = Vector2.zero;
		Vector2 start    = Vector2.zero;
		Vector2 end      = Vector2.zero;
		do {
			// let a coord to be read as a relative coordinate
			// in this case the coordinate is interpreted to be the offset of a previous coordinate
			string token = tokens.Peek();
			// Taken from the letter before it is consumed, and kept for every repeated group of
			// this command.
			bool is_relative = IsCommandWithRelativeCoord( token );

			// read next command
			COMMAND cmd = ReadCommand( tokens );

			// switch by command ID.
			switch( cmd ) {
				case COMMAND.MOVE_TO:
				case COMMAND.LINE_TO:
				// segmented lines are automatically selected as line segments
				// it would be different in the future
				{
					if( cmd == COMMAND.MOVE_TO ) {
						// compulsory first coord to be set.
						start = ReadCoord( tokens );
						if( is_relative ) {
							// A relative moveto offsets from the previous end point. That point is
							// the origin at the start, so a leading m behaves like M.
							start += end;
						}
						end = start;

						// A lone moveto adds no curve; it only moves the current point.
						if( ! FloatIsReadyToReadFrom( tokens ) ) {
							break;
						}

						// plese ref. http://www.w3.org/TR/SVG/paths.html#PathDataMovetoCommands
						// "if a moveto is followed by multiple pairs of coordinates, 
						// 【the subsequent pairs are treated as implicit 【lineto】 commands】"
						cmd = COMMAND.LINE_TO;
						token = ( is_relative ) ? "l" : "L";
					}

					// Each pair yields one segment from the current point, and relative pairs are
					// offsets from that point. Tracing M 10 20 l 5 -5: the moveto sets end to
					// (10,20), then l gives end (15,15) and a segment from (10,20) to (15,15).
					do {
						start = end;
						end = ReadCoord( tokens );
						if( is_relative ) {
							end += start;
						}

						Curve curve = CreateLineSegment( start, end );
						curves.Add( curve );
					} while( FloatIsReadyToReadFrom( tokens ) );
				}
				break;

				case COMMAND.HORIZONTAL_LINE_TO:
				// lines are automatically selected as line segments
				// it would be different in the future
				{
					do {
						start = end;

						// Only x is read and y is carried from the current point, so a relative h
						// 5 at (15,15) ends at (20,15).
						end.y = start.y;
						end.x = ReadFloat( tokens );
						if( is_relative ) {
							end.x += start.x;
						}
						
						Curve curve = CreateLineSegment( start, end );
						curves.Add( curve );
					} while( FloatIsReadyToReadFrom( tokens ) );
				}
				break;

				case COMMAND.VERTICAL_LINE_TO:
				// lines are automatically selected as line segments
				// it would be different in the future
				{
					do {
						start = end;

						// Same as the horizontal case with the axes swapped.
						end.x = start.x;
						end.y = ReadFloat( tokens );
						if( is_relative ) {
							end.y += start.y;
						}

						Curve curve = CreateLineSegment( start, end );
						curves.Add( curve );
					} while( FloatIsReadyToReadFrom( tokens ) );
				}
				break;

				case COMMAND.CUBIC_CURVE_TO:
				case COMMAND.SHORTHAND_CUBIC_CURVE_TO:
				{
					do {
						start = end;

						// The shorthand reflects the previous second control point about the
						// current point. With end (10,0) and control1 (8,0), the absolute form
						// gives (12,0). The relative form gives (2,0), which the offset below
						// turns into the same (12,0).
						if( cmd == COMMAND.SHORTHAND_CUBIC_CURVE_TO ) {
							// the first control point coordinate of SHORTHAND_CUBIC_CURVE_TO command
							// is derived from the previous control point
							// ref. http://www.w3.org/TR/SVG/paths.html#PathDataCubicBezierCommands
							control0 = ( is_relative ) ? end - control1 : 2f * end - control1;
						}
						else {
							control0 = ReadCoord( tokens );
						}

						control1 = ReadCoord( tokens );
						end      = ReadCoord( tokens );
						// All three points of a relative curve are offsets from the same start,
						// not chained from one another.
						if( is_relative ) {
							control0 += start;
							control1 += start;
							end += start;
						}

						Curve curve = CreateCubicBezierCurve( start, control0, control1, end );
						curves.Add( curve );
					} while( FloatIsReadyToReadFrom( tokens ) );
				}
				break;

				case COMMAND.QUADRATIC_CURVE_TO:
				case COMMAND.SHORTHAND_QUADRATIC_CURVE_TO:
				{
					do {
						start = end;
						
						// The quadratic shorthand reflects control0, the single control point of
						// the previous quadratic, in the same way as the cubic case.
						if( cmd == COMMAND.SHORTHAND_QUADRATIC_CURVE_TO ) {
							// the first control point coordinate of SHORTHAND_QUADRATIC_CURVE_TO command
							// is derived from the previous control point
							// ref. http://www.w3.org/TR/SVG/paths.html#PathDataQuadraticBezierCommands
							control0 = ( is_relative ) ? end - control0 : 2f * end - control0;
						}
						else {
							control0 = ReadCoord( tokens );
						}

						end      = ReadCoord( tokens );
						if( is_relative ) {
							control0 += start;
							end += start;
						}

						Curve curve = CreateQuadraticBezierCurve( start, control0, end );
						curves.Add( curve );
					} while( FloatIsReadyToReadFrom( tokens ) );
				}
				break;
				
				case COMMAND.CLOSE_PATH:
				{
				}
				break;
				
				case COMMAND.ELLIPTICAL_ARC:
				{
				}
				break;
				
				default:
				break;
			}

		} while( tokens.Count != 0 );

		// The collected curves replace the path's array wholesale, in the order they were parsed.
		this.Path.curves = new Curve[ curves.Count ];
		curves.CopyTo( this.Path.curves, 0 );
	}

	// =================================
	// 
	// =================================
	static OtoSvgPath() {
		//
		// dictionary を初期化
		//
		Dictionary< string, COMMAND > dict = new Dictionary< string, COMMAND >();
        // Runs once before the class is first used, so the dictionary is ready for the static
        // parse helpers.
        dict.Add( "M", COMMAND.MOVE_TO );
		dict.Add( "Z", COMMAND.CLOSE_PATH );

		dict.Add( "L", COMMAND.LINE_TO );

		dict.Add( "H", COMMAND.HORIZONTAL_LINE_TO );
		dict.Add( "V", COMMAND.VERTICAL_LINE_TO );

		dict.Add( "C", COMMAND.CUBIC_CURVE_TO );
		dict.Add( "S", COMMAND.SHORTHAND_CUBIC_CURVE_TO );

		dict.Add( "Q", COMMAND.QUADRATIC_CURVE_TO );
		dict.Add( "T", COMMAND.SHORTHAND_QUADRATIC_CURVE_TO );

		dict.Add( "A", COMMAND.ELLIPTICAL_ARC );

		_commandDict = dict;
	}
}
