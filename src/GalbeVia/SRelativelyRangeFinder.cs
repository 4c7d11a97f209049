/*
 * Sensor that counts the free cells forward, backward, left and right relative to the way the
 * player faces, capped at 9. Update turns each relative direction into a fixed map move through
 * the ToMove methods, which read the player's Direction property. It walks that way with
 * SearchBarrier and converts the found position to a distance with rangePositions. No vertical
 * distances are reported.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia
{
    public class SRelativelyRangeFinder : Sensor
    {
        private Dictionary<string, string> Result;

        public SRelativelyRangeFinder()
        {
            Result = new Dictionary<string, string>();
        }

        //Каждая точка проверки, должна соответствовать своему столбцу на карте. 
        // Это условие поставлено потому, что если я даю указание учитывать Z - не учитывать X и Y, то мне нужно большое количество точек. А это слишком трудозатратно и не интересно.


        private Position SearchBarrier(Commands Com, Position TempPosition, ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, ref bool value)
        {
            // value becomes false only when GoPosition finds no next cell; Update does not read
            // it.
            value = true;
            TCube TempCell, TempCell1;
            TempCell1 = Map.ToPositionCube(TempPosition);

            // The walk never tests the starting cell and stops before a cell with relief or a
            // blocking object, so the result is the last passable cell. If the neighbour is
            // blocked, the result is the start and the distance is 0.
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

        /// <summary>
        /// Maps the facing to the fixed move that points ahead: north gives cmdMoveForward, east
        /// cmdMoveRight, south cmdMoveBackward, west cmdMoveLeft. Direction is stored as an integer
        /// string, and any other Directions value falls back to cmdMoveForward.
        /// </summary>
        private Commands ToMoveForward(TPlayer CurPlayer)
        {
            string sCurDirection = CurPlayer.Properties["Direction"];
            Directions Direction = (Directions)(int.Parse(sCurDirection));

            Commands tCom = Commands.cmdMoveForward;
            switch (Direction)
            {
                case Directions.dirNorth:
                    tCom = Commands.cmdMoveForward;
                    break;
                case Directions.dirEast:
                    tCom = Commands.cmdMoveRight;
                    break;
                case Directions.dirSouth:
                    tCom = Commands.cmdMoveBackward;
                    break;
                case Directions.dirWest:
                    tCom = Commands.cmdMoveLeft;
                    break;
            }
            return tCom;
        }

        /// <summary>
        /// Left of the facing, a quarter turn counter-clockwise: facing east, left is north
        /// (cmdMoveForward); facing south, left is east (cmdMoveRight).
        /// </summary>
        private Commands ToMoveLeft(TPlayer CurPlayer)
        {
            string sCurDirection = CurPlayer.Properties["Direction"];
            Directions Direction = (Directions)(int.Parse(sCurDirection));

            Commands tCom = Commands.cmdMoveForward;
            switch (Direction)
            {
                case Directions.dirNorth:
                    tCom = Commands.cmdMoveLeft;
                    break;
                case Directions.dirEast:
                    tCom = Commands.cmdMoveForward;
                    break;
                case Directions.dirSouth:
                    tCom = Commands.cmdMoveRight;
                    break;
                case Directions.dirWest:
                    tCom = Commands.cmdMoveBackward;
                    break;
            }
            return tCom;
        }

        /// <summary>
        /// Right of the facing, a quarter turn clockwise: facing east, right is south
        /// (cmdMoveBackward); facing west, right is north (cmdMoveForward).
        /// </summary>
        private Commands ToMoveRight(TPlayer CurPlayer)
        {
            string sCurDirection = CurPlayer.Properties["Direction"];
            Directions Direction = (Directions)(int.Parse(sCurDirection));

            Commands tCom = Commands.cmdMoveForward;
            switch (Direction)
            {
                case Directions.dirNorth:
                    tCom = Commands.cmdMoveRight;
                    break;
                case Directions.dirEast:
                    tCom = Commands.cmdMoveBackward;
                    break;
                case Directions.dirSouth:
                    tCom = Commands.cmdMoveLeft;
                    break;
                case Directions.dirWest:
                    tCom = Commands.cmdMoveForward;
                    break;
            }
            return tCom;
        }

        /// <summary>
        /// Opposite of the facing: east gives cmdMoveLeft and south gives cmdMoveForward.
        /// </summary>
        private Commands ToMoveBackward(TPlayer CurPlayer)
        {
            string sCurDirection = CurPlayer.Properties["Direction"];
            Directions Direction = (Directions)(int.Parse(sCurDirection));

            Commands tCom = Commands.cmdMoveForward;
            switch (Direction)
            {
                case Directions.dirNorth:
                    tCom = Commands.cmdMoveBackward;
                    break;
                case Directions.dirEast:
                    tCom = Commands.cmdMoveLeft;
                    break;
                case Directions.dirSouth:
                    tCom = Commands.cmdMoveForward;
                    break;
                case Directions.dirWest:
                    tCom = Commands.cmdMoveRight;
                    break;
            }
            return tCom;
        }

        /// <summary>
        /// Distance along the axis walked, signed so that moving the given way counts as positive:
        /// forward lowers y, right raises x. Begin x 2 and end x 6 with cmdMoveRight gives 4.
        /// Commands other than the four horizontal moves give 0, and results above 9 become 9.
        /// </summary>
        private int rangePositions(Commands CurCommand, Position BeginPosition, Position EndPosition)
        {
            int Value = 0;
            switch (CurCommand)
            {
                case Commands.cmdMoveForward:
                    Value = BeginPosition.y - EndPosition.y;
                    break;
                case Commands.cmdMoveLeft:
                    Value = BeginPosition.x - EndPosition.x;
                    break;
                case Commands.cmdMoveRight:
                    Value = EndPosition.x - BeginPosition.x;
                    break;
                case Commands.cmdMoveBackward:
                    Value = EndPosition.y - BeginPosition.y;
                    break;
            }

            if (Value > 9)
                Value = 9;

            return Value;
        }

        public void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string NamePlayer = "")
        {
            TGameObject Player = ArrayObject[NamePlayer];
            TPlayer CurPlayer = Player as TPlayer;

            Dictionary<string, string> Atributes = CurPlayer.Properties;

            Result.Clear();


            int Forward = 0, Backward = 0, Left = 0, Right = 0, Top = 0, Bottom = 0;

            Position TempPos = CurPlayer.CurPosition;
            bool _value = true; ;

            // The same ToMove result must drive both the walk and the distance, so the subtraction
            // matches the axis walked. Facing east, forward walks with cmdMoveRight and measures
            // found x minus start x.
            TempPos = SearchBarrier(ToMoveForward(CurPlayer), CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
            Forward = rangePositions(ToMoveForward(CurPlayer), CurPlayer.CurPosition, TempPos);

            TempPos = SearchBarrier(ToMoveBackward(CurPlayer), CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
            Backward = rangePositions(ToMoveBackward(CurPlayer), CurPlayer.CurPosition, TempPos);

            TempPos = SearchBarrier(ToMoveLeft(CurPlayer), CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
            Left = rangePositions(ToMoveLeft(CurPlayer), CurPlayer.CurPosition, TempPos);

            TempPos = SearchBarrier(ToMoveRight(CurPlayer), CurPlayer.CurPosition, ref ArrayObject, ref Map, ref _value);
            Right = rangePositions(ToMoveRight(CurPlayer), CurPlayer.CurPosition, TempPos);

            // These keys are relative to the facing, unlike the compass-named keys of
            // SRangeFinder.
            Result.Add("Forward", Forward.ToString());
            Result.Add("Backward", Backward.ToString());
            Result.Add("Left", Left.ToString());
            Result.Add("Right", Right.ToString());
        }


        /// <summary>
        /// Clamps to 9, the same cap rangePositions applies.
        /// </summary>
        private int IfLarger(int value)
        {
            if (value > 9)
                return 9;
            return value;
        }

        /// <summary>
        /// A cell blocks the walk when any object named in it is a TPlayer or an active TBarrier;
        /// other objects and inactive barriers do not. Every name must be present in ArrayObject.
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
