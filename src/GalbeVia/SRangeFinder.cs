/*
 * Sensor that counts the free cells in each of six fixed map directions from the player, capped at
 * 9. Update runs SearchBarrier once per direction; it walks cell by cell until the map, a solid
 * relief or a blocking object stops it. The returned position is then turned into a distance on
 * the matching axis.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia
{
	public class SRangeFinder : Sensor
	{
		private Dictionary<string, string> Result;

		public SRangeFinder()
		{
			Result = new Dictionary<string, string>();
		}

		//Каждая точка проверки, должна соответствовать своему столбцу на карте. 
		// Это условие поставлено потому, что если я даю указание учитывать Z - не учитывать X и Y, то мне нужно большое количество точек. А это слишком трудозатратно и не интересно.

		
		private Position SearchBarrier(Commands Com, Position TempPosition, ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, ref bool value)
		{
			value = true;
			TCube TempCell, TempCell1;
			TempCell1 = Map.ToPositionCube(TempPosition);

			// The starting cell is never tested. The walk stops before a cell with relief or a
			// blocking object, so the result is the last passable cell, or the start if the
			// neighbour is blocked. value turns false only when GoPosition finds no next cell.
			while (true)
			{				
				if (!Map.GoPosition(TempPosition, Com, out TempCell))
				{
					value = false;
					break;
				}

				if (TempCell.CurrentRelief != Reliefs.rlfNone)
					break;

				if (!CheckOutObjectCube(ref TempCell, ref ArrayObject))
				    break;
				
				TempCell1 = TempCell;
				TempPosition = TempCell1.CurPosition;
					
			}

            return TempPosition;
		}

		public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string NamePlayer="")
		{
			TGameObject Player = ArrayObject[NamePlayer];
			TPlayer CurPlayer = Player as TPlayer;

			Dictionary<string, string> Atributes = CurPlayer.Properties;

			Result.Clear();

			int Forward = 0, Backward=0, Left=0, Right=0, Top=0, Bottom=0;

			Position TempPos = CurPlayer.CurPosition;
			bool _value = true; ;
			
			TempPos = SearchBarrier(Commands.cmdMoveForward,CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			// Moving forward lowers y, so distance is start minus found. A player at y 5 with free
			// cells at y 4 and 3 and a wall at y 2 gets 2.
			Forward = CurPlayer.CurPosition.y - TempPos.y;
			Forward = IfLarger(Forward);
			
			TempPos = SearchBarrier(Commands.cmdMoveBackward, CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			Backward = TempPos.y - CurPlayer.CurPosition.y;
			Backward = IfLarger(Backward);
			
			TempPos = SearchBarrier(Commands.cmdMoveLeft, CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			Left = CurPlayer.CurPosition.x - TempPos.x;
			Left = IfLarger(Left);
			
			TempPos = SearchBarrier(Commands.cmdMoveRight, CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			Right = TempPos.x - CurPlayer.CurPosition.x;
			Right = IfLarger(Right);
			
			TempPos = SearchBarrier(Commands.cmdMoveTop, CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			Top = TempPos.z - CurPlayer.CurPosition.z;
			Top = IfLarger(Top);
			
			TempPos = SearchBarrier(Commands.cmdMoveBottom, CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
			Bottom = CurPlayer.CurPosition.z - TempPos.z;
			Bottom = IfLarger(Bottom);
			
			// North/South/West/East name the fixed forward/backward/left/right axes, not the
			// player's facing.
			Result.Add("North", Forward.ToString());
			Result.Add("South", Backward.ToString());
			Result.Add("West", Left.ToString());
			Result.Add("East", Right.ToString());
			Result.Add("Top", Top.ToString());
			Result.Add("Bottom", Bottom.ToString());

		}


		/// <summary>
		/// Clamps distances to a single digit, 0 to 9.
		/// </summary>
		private int IfLarger(int value)
		{
			if (value > 9)
				return 9;
			return value;
		}

		/// <summary>
		/// A cell blocks when any object in it is a TPlayer or an active TBarrier; other objects
		/// and inactive barriers let the search pass. Every name in the cell must exist in
		/// ArrayObject.
		/// </summary>
		public bool CheckOutObjectCube(ref TCube CurCube, ref Dictionary<string, TGameObject> ArrayObject)
		{
			bool temp = true;
			foreach (string x in CurCube.MasNamebject)
			{
				TGameObject obj = ArrayObject[x];
				TPlayer _tempBot = obj as TPlayer;
				
				if (_tempBot != null)
				{
					temp = false;
					break;
				}

                TBarrier GetBarrier = obj as TBarrier;
                if (GetBarrier != null)
                    if(obj.active)
				    {
					    temp = false;
					    break;
				    }
			}

			return temp;
		}

		/// <summary>
		/// Returns the live dictionary that the next Update clears and refills.
		/// </summary>
		public Dictionary<string, string> ShowResult()
		{
			return Result;
		}
	}

}
