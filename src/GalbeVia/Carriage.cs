/*
 * Parses a program string into a flat list of cells and then steps through it one command at a
 * time. Initial turns each ';'-separated function, written as a number followed by a parenthesized
 * body, into a CellFunction followed by its body cells. It counts how many cells each block holds,
 * then resolves function references to start indices. GetCommand keeps a stack of entered blocks
 * and a carrier index: CheckFrom moves the carrier on or unwinds finished blocks, and other cells
 * are entered through Run until a QuantCell gives the next command. Initial must run before
 * GetCommand.
 */
using System;
using System.Collections.Generic;

namespace GalbeVia
{
    public class Carriage
    {
        bool Active;
        
        /// <summary>
        /// Index in ArrayCell of the cell last reached; after GetCommand it points at the command
        /// cell just returned, and the next CheckFrom moves it on.
        /// </summary>
        int CurrentIndexCarrier;
        /// <summary>Индекс начала программы</summary>
        int BeginIndex;

        int CurIndexFunction;

        PositionCor CurrentPosition;

        /// <summary>
        /// ArrayCell indices of the blocks the carrier is inside, innermost on top; ResetPosition
        /// seeds it with 0 as the outermost frame, and the run ends when it empties.
        /// </summary>
        Stack<int> stack;

        /// <summary>Инструкции из <c>string</c></summary>
        List<Cell> ArrayCell;

        /// <summary>
        /// Maps a function number from the program text to the ArrayCell index of its CellFunction;
        /// a repeated number makes Dictionary.Add throw during Initial.
        /// </summary>
        Dictionary<int, int> BeginIndexsFunctins;

        string InputSTR;
        /// <summary>Команда, возвращаемая функцией <c>GetCommand()</c></summary>
        Commands ResultCommand;

        /// <summary>Конструктор класса</summary>
        public Carriage(int BIndex)
        {
            this.BeginIndex = BIndex;
            Active = true;

            stack = new Stack<int>();
            CurrentIndexCarrier = BIndex;
            CurIndexFunction = 0;
            CurrentPosition.x = -1;
            CurrentPosition.y = -1;
        }

        /// <summary>Проверка на возможный разделитель</summary>
        static bool IsOperator(char c)
        {
            // Characters that end a numeric command token in Initial: quote, comma, ']' and '}'.
            // ')' is not listed; Initial trims trailing ')' before reading tokens.
            if ("',]}".IndexOf(c) != -1)
            {
                return true;
            }

            return false;
        }

        /// <param name="TurretValue">true/false - перезапуск/остановка программы </param>
        public void ResetPosition(Boolean TurretValue = true)
        {
            // Only the carrier, stack and position are reset; cells keep their counters and flags.
            // Pushing 0 makes the first parsed function the outer frame, so the next CheckFrom
            // moves the carrier from 0 to its first body cell without running the function cell.
            Active = TurretValue;
            stack.Clear();
            stack.Push(0);
            CurrentIndexCarrier = 0;
            CurrentPosition.x = -1; 
            CurrentPosition.y = -1;
        }

        /// <summary>Инициализация максимальных номеров функций<c>int</c></summary>
        public void InitialMaxFunction(int Lenght, List<int> MaxNumberFunctions)
        {
            for (int i = 0; i > Lenght; i++)
            {
                ((CellFunction)ArrayCell[i]).MaxCell = MaxNumberFunctions[i];
            }
        }

        public List<int> GetMaxNumberFunctions(){
            List<int> result = new List<int>();
            foreach (var item in BeginIndexsFunctins.Values)
            {
                    result.Add(item);
            }
            return result;
        }

        /// <summary>Инициализация и пред. подготовка <c>string</c></summary>
        public void Initial(string STR)
        {
            InputSTR = STR;
            string[] Functions = STR.Split(';');
            int lenghtFunctions = Functions.Length;
            ArrayCell = new List<Cell>();
            BeginIndexsFunctins = new Dictionary<int, int>(lenghtFunctions);
            foreach (string item in Functions)
            {
                string CurrentString = item.TrimEnd(new char[] { ')' });
                // ArrayCell indices of the blocks still open while this function is parsed,
                // starting with its own cell; each new cell raises the Capacity of all of them.
                Stack<int> _stack = new Stack<int>();
                // Splits at the first '(' only: "3(5,6)" becomes "3(5,6" after trimming, then "3"
                // and "5,6".
                string[] Contents = CurrentString.Split("(".ToCharArray(), 2);
                BeginIndexsFunctins.Add(int.Parse(Contents[0]), ArrayCell.Count);                
                _stack.Push(ArrayCell.Count);
                // The function cell is added before the token loop, so its own addition is not
                // counted: Capacity starts at 0 and ends as the number of body cells.
                ArrayCell.Add(new CellFunction(ArrayCell.Count, int.Parse(Contents[0])));
                if (Contents[1] == String.Empty)
                    continue;

                string body = Contents[1];
                bool flag = true;
                //флаг продолжения перебора символов в функции
                string numOrCondition = String.Empty;
                string Cycle_type = String.Empty;
                string cond_cyle = String.Empty;
                int IndexBegin = 0;
                string[] ArrayTypeAndCondition = null;
                while (flag)
                {
                    switch (body[IndexBegin])
                    {
                        //условие if-else
                        case '[':

                            string RestBody = body.Substring(IndexBegin);
                            // Splitting "[cond'rest" on '[' and the quote into at most three
                            // pieces gives "", the condition and the rest, e.g. "[a>1'5'6]" gives
                            // "a>1" and "5'6]".
                            ArrayTypeAndCondition = RestBody.Split("['".ToCharArray(), 3);
                            numOrCondition = ArrayTypeAndCondition[1];

                            // The condition is pushed before the IncParams pass below, so it
                            // counts itself once, taking Capacity and TrueOffset from -1 to 0.
                            CellConditionElse ConditionElse = new CellConditionElse(numOrCondition, ArrayCell.Count);

                            _stack.Push(ArrayCell.Count);
                            ArrayCell.Add(ConditionElse);

                            int IndexElse = IndexBegin;
                            int QuotesElse = 0;
                            while (true)
                            {
                                if (body[IndexElse] == '\'')
                                    QuotesElse++;
                                if (QuotesElse == 1)
                                {
                                    IndexBegin = IndexElse + 1;
                                    break;
                                }
                                IndexElse++;
                            }
                            break;
                        //условие цикла
                        case '{':
                            RestBody = body.Substring(IndexBegin);
                            // Splitting "{type'cond'rest" yields "", the loop type number, the
                            // condition (for a For loop, its iteration count) and the rest.
                            ArrayTypeAndCondition = RestBody.Split("{'".ToCharArray(), 4);
                            Cycle_type = ArrayTypeAndCondition[1];
                            cond_cyle = ArrayTypeAndCondition[2];
                            TypeCycle TypeCyc = (TypeCycle)int.Parse(Cycle_type);
                            Cell creatCycle = null;
                            switch (TypeCyc)
                            {
                                case TypeCycle.For:
                                    creatCycle = new CellFor(ArrayCell.Count, int.Parse(cond_cyle));
                                    break;
                                case TypeCycle.While:
                                    creatCycle = new CellWhile(ArrayCell.Count, cond_cyle);
                                    break;
                                case TypeCycle.DoWhile:
                                    creatCycle = new CellDoWhile(ArrayCell.Count, cond_cyle);
                                    break;
                            }
                            _stack.Push(ArrayCell.Count);
                            ArrayCell.Add(creatCycle);
                            int IndexCycle = IndexBegin;
                            int QuotesCycle = 0;
                            while (true)
                            {
                                if (body[IndexCycle] == '\'')
                                    QuotesCycle++;
                                if (QuotesCycle == 2)
                                {
                                    IndexBegin = IndexCycle + 1;
                                    break;
                                }
                                IndexCycle++;
                            }
                            break;
                        //ссылка на номер функции
                        case '$':
                            RestBody = body.Substring(IndexBegin);
                            // Splitting on '$', closers, comma and quote yields "", the referenced
                            // number and the rest; "$12,5" reads 12 and advances IndexBegin by 3.
                            ArrayTypeAndCondition = RestBody.Split("$)]},'".ToCharArray(), 3);
                            numOrCondition = ArrayTypeAndCondition[1];
                            // RefIndex holds the function number for now; it becomes a start index
                            // once all functions are parsed.
                            CellRefFunction RefFunction = new CellRefFunction(ArrayCell.Count, int.Parse(numOrCondition));
                            IndexBegin += numOrCondition.Length + 1;
                            ArrayCell.Add(RefFunction);
                            break;
                        //число обозначающие команды
                        default:
                            // A command number runs from a digit to the next delimiter or the end
                            // of the body, e.g. "12,3" reads 12 first.
                            if (char.IsDigit(body[IndexBegin]))
                            {
                                int NumberCommand;
                                string composition = String.Empty;
                                while (!IsOperator(body[IndexBegin]))
                                {
                                    composition += body[IndexBegin];
                                    IndexBegin++;
                                    if(IndexBegin == body.Length)
                                        break;
                                }

                                NumberCommand = int.Parse(composition);
                                Commands ResultCom = (Commands)NumberCommand;
                                CellCommand CreatedCellcom = new CellCommand(ResultCom, ArrayCell.Count);
                                ArrayCell.Add(CreatedCellcom);
                            }
                            break;
                    }
                    
                    // Every open block, including one this token just opened, counts one more
                    // cell; a condition also adds it to the branch being filled.
                    foreach (var ItemElse_cycle in _stack)
                    {
                        if(ArrayCell[ItemElse_cycle] is NoQuantCell)
                            ((NoQuantCell)ArrayCell[ItemElse_cycle]).IncParams();
                    }
                    
                    bool flag1 = true;
                    
                    
                    if(IndexBegin == body.Length){
                        flag1 = false;
                        flag = false;
                    }

                    // Consumes commas, the quote that starts an else branch and closing brackets,
                    // which pop the innermost open block, until another token begins.
                    while (flag1)
                    {
                        switch (body[IndexBegin])
                        {
                            //True
                            case ',':
                                IndexBegin++;
                                break;
                            //False
                            case '\'':
                                // The quote acts on the innermost open block; only a condition
                                // then switches to counting its else branch.
                                int Index = _stack.Peek();
                                if (ArrayCell[Index] is CellConditionElse)
                                    ((CellConditionElse)ArrayCell[Index]).SetDetectAdd();
                                IndexBegin++;
                                break;

                            case ']':
                            case '}':
                                _stack.Pop();
                                IndexBegin++;
                                break;
                            default:
                                flag1 = false;
                                break;
                        }
                        if(IndexBegin == body.Length){
                            flag1 = false;
                            flag = false;
                        }
                    }
                }
            }
            ResetPosition();
            // Replaces each reference's function number with that function's ArrayCell index; a
            // number with no function makes the indexer throw KeyNotFoundException.
            ArrayCell.ForEach(
                (a) =>
                {
                    if (a is CellRefFunction)
                    {
                        CellRefFunction Item = (CellRefFunction)a;
                        int TargetIndex = BeginIndexsFunctins[Item.RefIndex];
                        Item.RefIndex = TargetIndex;
                    }
                });
            Active = true;
        }

        //запуск функций с которых можно вернуть значение
        private bool CheckFrom(bool value = true)
        {
            // Readies the carrier for the next cell. While the carrier is on or past the last cell
            // of the top block, that block is popped or sent round again; otherwise the carrier
            // moves one cell on. It returns true in every case.
            bool flag0 = true;
            NoQuantCell currentNoQuantCell = null;
            bool flag1 = true;
            int currentIndex = -1;
            while (true)
            {
                if (stack.Count != 0)
                {
                    currentIndex = stack.Peek();
                    currentNoQuantCell = ArrayCell[currentIndex] as NoQuantCell;
                }
                else
                    break;

                // For every cell but CellRefFunction, IsEndBody also sets PopValue, which IsPoP
                // reads and clears, so these calls must stay in this order.
                if (currentNoQuantCell.IsEndBody(CurrentIndexCarrier))
                {
                    if (currentNoQuantCell.IsPoP())
                    {
                        // A finished block leaves the stack and the loop repeats, so enclosing
                        // blocks ending at the same cell unwind too. E.g. after a called
                        // function's last cell, the function and then its reference are popped,
                        // the carrier returns to the reference cell, and the enclosing block
                        // advances past it.
                        stack.Pop();
                        if (currentNoQuantCell.IsJump())
                            CurrentIndexCarrier = currentNoQuantCell.GetIndexEndBody(ref ArrayCell);

                    }
                    else if (currentNoQuantCell.IsJump())
                    {                        
                        // Only loops reach this branch; the other cells report IsPoP true whenever
                        // their body has ended. GetIndexEndBody reruns the loop test, and on
                        // success leaves the carrier on the first body cell, the next one to use,
                        // so no further advance follows.
                        CurrentIndexCarrier = currentNoQuantCell.GetIndexEndBody(ref ArrayCell);
                        //цикл, чьё условие стало ложным, стоит на своей последней ячейке: раскручиваем дальше
                        if (currentNoQuantCell.IsJump())
                            break;
                    }
                }
                else
                {
                    // With the default value the carrier steps past the cell just used, e.g. from
                    // a command at 4 to cell 5.
                    if (flag1 && value)
                        CurrentIndexCarrier++;
                    break;
                }
            }

            return flag0;
        }

        //возвращает значения для jump
        public Commands GetCommand()
        {
            // ArrayCell is null before Initial; while stopped, calls return cmdNone and move
            // nothing.
            if (!Active || ArrayCell.Count == 0)
            {
                return Commands.cmdNone;
            }
            
            ResultCommand = Commands.cmdNone;

            NoQuantCell currentNoQuantCell = null;
            bool flag = true;

            //запуск функций с которых можно вернуть значение
            flag = CheckFrom();

            if (stack.Count == 0)
            {
                ResultCommand = Commands.cmdNone;
                flag = false;
                Active = false;
            }

            // Descends until a command cell: each other cell is pushed, and its Run picks a first
            // body cell, a branch, a called function or its own end.
            while (flag)
            {
                if (ArrayCell[CurrentIndexCarrier] is QuantCell)
                {
                    ResultCommand = ((QuantCell)ArrayCell[CurrentIndexCarrier]).GetCommand();
                    break;
                }
                else
                {
                    stack.Push(CurrentIndexCarrier);
                    currentNoQuantCell = ArrayCell[CurrentIndexCarrier] as NoQuantCell;
                    CurrentIndexCarrier = currentNoQuantCell.Run(ref ArrayCell);

                    // Cells whose Run entered no body, such as a false condition, a finished loop
                    // or an empty function, answer IsCondition; CheckFrom unwinds them at once,
                    // and the descent stops if the stack empties.
                    if (currentNoQuantCell.IsCondition())
                        flag = CheckFrom() && stack.Count != 0;
                } 
            }
            
            int LineIndex =0;
            int FunctionIndex =0;
            // Enumerating a Stack<T> runs from top to bottom, so the first function found is the
            // innermost running one; on an empty stack FunctionIndex stays 0.
            foreach (var item1 in stack)
            {
                 if (ArrayCell[item1] is CellFunction){
                    FunctionIndex = ((CellFunction)ArrayCell[item1]).NumberFunction;
 
                    break;
                }
            }

            // Offset from the function's first cell: in a function starting at index 10, a command
            // at 13 gives x = 3.
            LineIndex = CurrentIndexCarrier- BeginIndexsFunctins[FunctionIndex];
            if (stack.Count > 0 && ArrayCell[stack.Peek()] is CellDoWhile)
            {
                    LineIndex--;

            }
            CurrentPosition.y = FunctionIndex;
            CurrentPosition.x = LineIndex;
            return ResultCommand;
        }

        public string ShowCommand()
        {
            return InputSTR;
        }

        public PositionCor ShowPosition()
        {
            return CurrentPosition;
        }
    }
}
