/*
 * Evaluates the condition strings of loops and if/else cells to a number, where 0 means false.
 * Calculate converts the infix text to postfix with GetExpression, replaces sensor references in
 * that postfix with current values via Translation, and computes the result with Counting.
 * Supported operators are comparisons, '&' for and, '||' for or, '!' for not, and parentheses;
 * each yields 1 or 0. Tokens are separated by spaces or operators.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    class LogPoliz
    {
        public LogPoliz()
        {

        }

        /// <summary>
        /// Returns the operator token starting at i: &gt;=, &lt;=, ||, == or != when present,
        /// otherwise one character; in "a&gt;=3" at the '&gt;' it returns "&gt;=".
        /// </summary>
        static string GetDoubleOperation(string c, int i)
        {

            if (i + 1 == c.Length)
            {
                return c.Substring(i, 1);
            }

            string TwoChars = c.Substring(i, 2);
            bool IsDouble = false;
            if (TwoChars.Length > 1)
            {
                switch (TwoChars)
                {
                    case ">=":
                    case "<=":
                    case "||":
                    case "==":
                    case "!=":
                        IsDouble = true;
                        break;
                }
            }

            // Callers advance one character at a time, so the second half of a two-character
            // operator is met next as a lone '=' or '|', which no branch in GetExpression or
            // Counting handles, and it is passed over.
            if (IsDouble)
                return c.Substring(i, 2);
            else
                return c.Substring(i, 1);
        }

        static bool IsDelimeter(string c)
        {
            bool cmdDelims = false;
            switch (c)
            {
                case " ":
                    cmdDelims = true;
                    break;
            }
            return cmdDelims;
        }
        /// <summary>
        /// '&amp;' alone means and; a single '|' or '=' is not an operator.
        /// </summary>
        static bool IsOperator(string c)
        {
            bool cmdOP = false;
            switch (c)
            {
                case "(":
                case ")":
                case "!":
                case ">":
                case "<":
                case "<=":
                case ">=":
                case "&":
                case "==":
                case "!=":
                case "||":
                    cmdOP = true;
                    break;
            }
            return cmdOP;
        }
        /// <summary>
        /// Higher binds tighter: '!' above comparisons, above '&amp;', above '||'. "(" is lowest,
        /// so the popping loop in GetExpression never removes it.
        /// </summary>
        static byte GetPriority(string s)
        {
            switch (s)
            {
                case "(": return 0;
                case ")": return 1;
                case "!": return 5;
                case ">": return 4;
                case "==": return 4;
                case "!=": return 4;
                case "<": return 4;
                case "<=": return 4;
                case ">=": return 4;
                case "&": return 3;
                case "||": return 2;
                default: return 11;
            }
        }
        /// <summary>основная логиская функция</summary>
        public static double Calculate(string input)
        {
            // Sensor names are substituted after conversion, so identifiers pass through
            // GetExpression as whole tokens.
            string GetInput = GetExpression(input);

            string TranslInput = Translation(GetInput);

            return Counting(TranslInput);
        }

        //заменяет сенсоры на значения
        public static string Translation(string input)
        {
            string result = string.Empty;
            // Finds the scene object named "TGame" with GameObject.Find on each call and reads
            // sensor values from its current level.
            TGame game = GameObject.Find("TGame").GetComponent<TGame>();
            string[] SplitInput = input.Split(" ".ToCharArray());
            string[] TSensors = null;
            int idfor = 0;

            foreach (string item in SplitInput)
            {
                // A token containing a dot is a sensor reference: its first part and the sensor
                // type from its second part go to GetValueSensorsPlayer, and an optional third
                // part picks a value by key.
                if (item.IndexOf('.') != -1)
                {
                    TSensors = item.Split('.');
                    var Sensor = game.GetCurrentLevel().GetValueSensorsPlayer(TSensors[0], STRtoTypeSensors(TSensors[1]));
                    
                    if (TSensors.Length > 2)
                    {
                        
                        SplitInput[idfor] = Sensor[TSensors[2]];
                    }
                    else
                    {
                        //compas, hp, charge и pick хранят одно значение под собственным ключом сенсора
                        SplitInput[idfor] = new List<string>(Sensor.Values)[0];
                    }
                }
 
                // Every token is rejoined with one trailing space, replaced or not.
                result += SplitInput[idfor] + " ";
                idfor++;
            }
            
            
            return result;
        }

        /// <summary>
        /// Matching ignores case, "ra" and "rr" are short forms, and an unknown name gives SNone.
        /// </summary>
        static TypeSensors STRtoTypeSensors(string target)
        {
            target = target.ToLower();
            TypeSensors Result = TypeSensors.SNone;
            switch (target)
            {
                case "compas":
                    Result = TypeSensors.SCompas;
                    break;
                case "rangefinder":
                case "ra":
                    Result = TypeSensors.SRangeFinder;
                    break;
                case "rrangefinder":
                case "rr":
                    Result = TypeSensors.SRelativelyRangeFinder;
                    break;
                case "hp":
                    Result = TypeSensors.SAtributeHealth;
                    break;
                case "charge":
                    Result = TypeSensors.SAtributeEnergy;
                    break;
                case "pick":
                    Result = TypeSensors.SAtributePick;
                    break;
            }
            return Result;
        }
  
        //преобразует в польскую запись
        public static string GetExpression(string input)
        {
            // Operands are copied to output as they appear, while operators wait on operStack and
            // are released by priority, so "1 < 2 & !0" becomes "1 2 < 0 ! & ".
            string output = string.Empty;
            Stack<string> operStack = new Stack<string>();
            for (int i = 0; i < input.Length; i++)
            {
                if (IsDelimeter(GetDoubleOperation(input, i)))//разделители
                {

                    continue;
                }
                else
                {
                    double TempDuble;
                    var Temp = GetDoubleOperation(input, i);
                    // A token starting with a digit is copied up to the next space or operator; i
                    // is then stepped back so the loop's i++ lands on that stop character.
                    if (double.TryParse(Temp, out TempDuble))
                    {
                        while (!IsDelimeter(GetDoubleOperation(input, i))
                            && (!IsOperator(GetDoubleOperation(input, i))
                            && !char.IsLetter(Temp[0])))//пробелы и операторы 
                        {
                            output += GetDoubleOperation(input, i);
                            i++;
                            if (i == input.Length)
                                break;
                        }
                        output += " ";
                        i--;
                    }
                    // A token starting with a letter, such as a dotted sensor reference, is copied
                    // whole, since '.' is neither a space nor an operator.
                    if (char.IsLetter(Temp[0]))
                    {
                        while (!IsDelimeter(GetDoubleOperation(input, i))
                            && (!IsOperator(GetDoubleOperation(input, i))
                            && !double.TryParse(Temp, out TempDuble)))//разделители и операторы 
                        {
                            output += GetDoubleOperation(input, i);
                            i++;
                            if (i == input.Length)
                                break;
                        }
                        
                        output += " ";
                        i--;
                    }

                    if (IsOperator(GetDoubleOperation(input, i)))//если следом идёт оператор
                    {
                        // '(' and unary '!' are pushed without popping anything.
                        if (GetDoubleOperation(input, i) == "(" || GetDoubleOperation(input, i) == "!")
                        {
                            operStack.Push(GetDoubleOperation(input, i));//то записываем в стек
                        }
                        else if (GetDoubleOperation(input, i) == ")")//если пришла зыкрывающая скобка
                        {
                            // Pops to output until the matching '(', which is dropped; an
                            // unmatched ')' empties the stack and Pop throws
                            // InvalidOperationException.
                            string s = operStack.Pop();//то записываем всё, что после открывающей

                            while (s != "(")
                            {
                                output += (s.ToString() + ' ');
                                s = operStack.Pop();
                            }
                        }
                        else//если любая друга операция
                        {
                            // Equal priority also pops, so operators of one level apply left to
                            // right: "1 < 2 == 1" becomes "1 2 < 1 == ".
                            while (operStack.Count > 0 && GetPriority(GetDoubleOperation(input, i)) <= GetPriority(operStack.Peek()))
                            {
                                output += operStack.Pop().ToString() + " ";//пока предыдущая операция имеет не меньший приоритет
                            }//записываем её
                            operStack.Push(GetDoubleOperation(input, i));//добавляем операцию в стек
                        }
                    }
                }
            }
            //когда дошли до конца строки записываем всё, что осталось в стек

            while (operStack.Count > 0)
                output += operStack.Pop() + " ";
            
            return output;
        }

        /// <summary>
        /// Evaluates postfix with a value stack: numbers are pushed, and each operator pops its
        /// operands and pushes its result.
        /// </summary>
        public static double Counting(string input)
        {
            double answ = 0;
            Stack<double> temp = new Stack<double>();
            for (int i = 0; i < input.Length; i++)
            {
                if (char.IsDigit(input[i]))
                {
                    string buffer = string.Empty;

                    while (!IsDelimeter(GetDoubleOperation(input, i)) && !IsOperator(GetDoubleOperation(input, i)))
                    {
                        buffer += GetDoubleOperation(input, i);
                        i++;
                        if (i == input.Length)
                            break;
                    }
                    // Double.Parse here uses the current culture.
                    temp.Push(Double.Parse(buffer));
                    i--;
                }
                else if (IsOperator(GetDoubleOperation(input, i)))
                {
                    // The top value is the right operand D2, and binary operators then pop the
                    // left operand D1, so ">=" yields 1 when D1 >= D2; "1 2 < " gives 1.
                    double D2 = temp.Pop();
                    double D1 ;
                    bool RightTrue = D2 == 0 ? false : true;
                    
                    
                    if(GetDoubleOperation(input, i)!="!"){
                    D1 = temp.Pop();
                    bool LeftTrue = D1 == 0 ? false : true;

                    switch (GetDoubleOperation(input, i))
                    {
                        case "&":
                            answ = RightTrue && LeftTrue ? 1 : 0 ;
                            break;
                        case "==":
                            answ = D2 == D1 ? 1 : 0 ;
                            break;
                        case "!=":
                            answ = D2 != D1 ? 1 : 0 ;
                            break;
                        case "||":
                            answ = RightTrue || LeftTrue ? 1 : 0 ;
                            break;
                        case ">=":
                            answ = D2 <= D1 ? 1 : 0 ;
                            break;
                        case "<=":
                            answ = D2 >= D1 ? 1 : 0 ;
                            break;
                        case ">":
                            answ = D2 < D1 ? 1 : 0 ;
                            break;
                        case "<":
                            answ = D2 > D1 ? 1 : 0 ;
                            break;
                    }}
                    else
                    {
                        
                        // Unary not gives 1 for 0 and 0 for any other value.
                        answ = D2 == 0 ? 1 : 0 ;
                    }
                    temp.Push(answ);
                }

            }
            // The last value pushed is the result; with nothing pushed, Peek throws
            // InvalidOperationException.
            return temp.Peek();
        }
    }
}
