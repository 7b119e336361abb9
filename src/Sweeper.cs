/*
 * Collects static helpers for the puzzle board: direction tests, cyclic shifting of one grid row
 * or column, in-place shuffles, lookup of direct children by tag, an integer coordinate with value
 * equality, and easing curves. Each easing function takes elapsed time, start value, total change
 * and duration. Each returns the start value at time zero and start plus change at the full
 * duration.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class Sweeper
{
	public enum Types{
		Blue,Red,Throw,MoveBoard,MoveLine,Swap,Count,Start,End,Portal
	}

	public enum Directions{
		Up,Down,Left,Right
	}

	public class Colors{
		public static Color whiteClear{
			// White with zero alpha, that is (1, 1, 1, 0).
			get { return Color.white-Color.black; }
		}
	}

	/// <summary>
	/// Both tests rely on the enum order Up, Down, Left, Right; reordering Directions breaks them.
	/// </summary>
	public static bool IsHorizontal(Sweeper.Directions d){ return (int)d>=(int)Sweeper.Directions.Left; }
	public static bool IsVertical(Sweeper.Directions d){ return (int)d<=(int)Sweeper.Directions.Down; }

	/// <summary>
	/// Rotates one line of the grid by one cell with wrap-around. Vertical moves use only axis.X as
	/// the column, and horizontal moves use only axis.Y as the row. For a column [a, b, c] indexed
	/// by y, Up gives [c, a, b] and Down gives [b, c, a]; for a row indexed by x, Left gives [b, c,
	/// a] and Right gives [c, a, b].
	/// </summary>
	public static void ShiftArray<T>(T[,] matrix, Sweeper.Directions direction, Sweeper.Coord axis){
	
		T
			tmp=default(T);
	
		switch (direction) {
		case Directions.Up:
			int len=matrix.GetLength(1);
			tmp=matrix[axis.X,len-1];
			for(int y=len-1;y>0;y--){
				matrix[axis.X,y]=matrix[axis.X,y-1];
			}
			matrix[axis.X,0]=tmp;
			break;
		case Directions.Down:
			len=matrix.GetLength(1);
			tmp=matrix[axis.X,0];
			for(int y=0;y<len-1;y++){
				matrix[axis.X,y]=matrix[axis.X,y+1];
			}
			matrix[axis.X,len-1]=tmp;
			break;
		case Directions.Left:
			var size=matrix.GetLength(0);
			tmp=matrix[0,axis.Y];
			for(int x=0;x<size-1;x++){
				matrix[x,axis.Y]=matrix[x+1,axis.Y];
			}
			matrix[size-1,axis.Y]=tmp;
			break;
		case Directions.Right:
			size=matrix.GetLength(0);
			tmp=matrix[size-1,axis.Y];
			for(int x=size-1;x>0;x--){
				matrix[x,axis.Y]=matrix[x-1,axis.Y];
			}
			matrix[0,axis.Y]=tmp;
			break;
		}
	}

	public static void ShuffleArrayUnity<T>(T[] array){		
		int n = array.Length;
		while (n > 1) 
		{
			// n-- passes the old n as the exclusive bound, so k covers 0 through the new n, a
			// Fisher-Yates step that can leave an element in place.
			int k = UnityEngine.Random.Range (0, n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

	/// <summary>
	/// Same shuffle driven by a caller-supplied System.Random, so a seeded generator gives a
	/// repeatable order.
	/// </summary>
	public static void ShuffleArray<T>(T[] array, System.Random rnd){		
		int n = array.Length;
		while (n > 1) 
		{
			int k = rnd.Next(n--);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

	/// <summary>
	/// Searches direct children only, in sibling order, and returns the first match or null.
	/// </summary>
	public static Transform FindChildWithTag(Transform t, string tag){
		var children= t.Cast<Transform> ().ToList ();

		foreach(var child in children){
			if(child.CompareTag(tag)){
				return child;
			}
		}

		return null;
	}

	public static Transform[] FindChildrenWithTag(Transform t, string tag){
		var children= t.Cast<Transform> ().ToList ();
		var childrenFound=new List<Transform>();

		foreach(var child in children){
			if(child.CompareTag(tag)){
				childrenFound.Add(child);
			}
		}

		// Returns null rather than an empty array when nothing matches.
		if(childrenFound.Count>0)
			return childrenFound.ToArray();

		return null;
	}

	[System.Serializable]
	public class Coord
	{
		public int X;
		public int Y;

		public	Coord(int x,int y){X=x;Y=y;}

		public Coord Clone(){
			return new Coord (X, Y);
		}

		public static Coord operator +(Coord c1,Coord c2){
			return new Coord (c1.X + c2.X, c1.Y + c2.Y);
		}

		public static Coord operator -(Coord c1,Coord c2){
			return new Coord (c1.X - c2.X, c1.Y - c2.Y);
		}

		/// <summary>
		/// Coord is a reference type, so these operators provide value comparison; two nulls are
		/// equal, and null never equals an instance.
		/// </summary>
		public static bool operator ==(Coord c1,Coord c2){
			if(ReferenceEquals(c1,null)){
				if(ReferenceEquals(c2,null))
					return true;

				return false;
			}

			return c1.Equals(c2);
		}

		public static bool operator !=(Coord c1,Coord c2){
			return !(c1==c2);
		}

		public Vector3 ToVector3(){
			return new Vector3 (X, Y, 0f);
		}

		public override string ToString ()
		{
			return "Coord("+X+", "+Y+")";
		}

		public override bool Equals (object obj)
		{
			if (ReferenceEquals (obj, null))
				return false;

			var coord=(Coord)obj;

			return (X==coord.X)&&(Y==coord.Y);
		}

		public override int GetHashCode ()
		{
			// Consistent with Equals, since equal coordinates hash alike; for example (1, 2) gives
			// 399 and (2, 1) gives 795.
			return (X * 397) ^ Y;
		}

	}

	public static float ease_out_bounce(float currentTime, float initialValue, float changeInValue, float duration)
	{
		// Time is normalised to 0..1 and split into four parabolic arcs. At the full duration the
		// last branch yields 0.015625 + 0.984375 = 1, so the result is start plus change.
		if ((currentTime/= duration) < (1f/2.75f))
		{
			return changeInValue*(7.5625f*currentTime*currentTime) + initialValue;
		}
		else if (currentTime < (2f/2.75f))
		{
			return changeInValue*(7.5625f*(currentTime-=(1.5f/2.75f))*currentTime + .75f) + initialValue;
		}
		else if (currentTime < (2.5f/2.75f))
		{
			return changeInValue*(7.5625f*(currentTime-=(2.25f/2.75f))*currentTime + .9375f) + initialValue;
		}
		else
		{
			return changeInValue*(7.5625f*(currentTime-=(2.625f/2.75f))*currentTime + .984375f) + initialValue;
		}
	}

	public static float ease_out_expo(float currentTime, float initialValue, float changeInValue, float duration)
	{
		// The exact end case is needed because the curve alone reaches only 1 - 2^-10 of the
		// change.
		return (currentTime == duration) ?
			initialValue + changeInValue :
			changeInValue * (-Mathf.Pow(2, -10f * currentTime / duration) + 1f) + initialValue;
	}

	public static float ease_out_back(float currentTime, float initialValue, float changeInValue, float duration, float s=1.70158f)
	{
		// s sets the overshoot: the value rises past start plus change before settling on it.
		return changeInValue * ((currentTime=currentTime/duration-1f)*currentTime*((s+1f)*currentTime + s) + 1f) + initialValue;
	}

	public static float ease_in_back (float currentTime, float initialValue, float changeInValue, float duration, float s=1.70158f)
	{
		// Dips below the start value before heading to the end; at t equal to d the factor is
		// (s+1) - s = 1.
		return changeInValue * (currentTime/=duration)*currentTime*((s+1f)*currentTime - s) + initialValue;
	}

	public static float ease_inout_quad(float currentTime, float initialValue, float changeInValue, float duration)
	{
		// Time is measured in half-durations: the first half accelerates quadratically to half the
		// change, and the second half decelerates through the rest.
		if ((currentTime/=duration/2f) < 1f) return changeInValue/2f*currentTime*currentTime + initialValue;
		return -changeInValue/2f * ((--currentTime)*(currentTime-2f) - 1f) + initialValue;
	}

}
