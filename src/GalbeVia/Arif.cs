/*
 * Evaluates arithmetic text in two passes. GetExpression turns infix into space-separated postfix
 * using an operator stack, and Counting runs that postfix on a value stack. Spaces and '=' are
 * skipped. A number starts with a digit and runs to the next delimiter or operator.
 */
using System;
using System.Collections.Generic;

namespace GalbeVia
{
    class Arif
    {
        private static bool IsDelimeter(char c)
        {
            if (" =".IndexOf(c) != -1)
                return true;
            return false;
        }

        private static bool IsOperator(char c)
        {
            if (("+-/*^()").IndexOf(c) != -1)
                return true;
            return false;
        }

        /// <summary>
        /// Higher values bind tighter. Brackets rank lowest, so no incoming operator pops past an
        /// open bracket.
        /// </summary>
        private static Byte GetPriority(char s)
        {
            switch (s)
            {
                case '(': return 0;
                case ')': return 1;
                case '+': return 2;
                case '-': return 3;
                case '*': return 4;
                case '/': return 4;
                case '^': return 5;

                default: return 6;
            }
        }

        public static Double Calculate(String input)
        {
            String output = GetExpression(input);
            return Counting(output); //Возвращаем результат
        }
        public static String GetExpression(String input)
        {
            String output = String.Empty;
            Stack<Char> operStack = new Stack<Char>();

            for (int i = 0; i < input.Length; i++)
            {
                if (IsDelimeter(input[i]))
                    continue;

                if (Char.IsDigit(input[i]))
                {
                    // Reads the whole number, then steps back one, so the outer loop's increment
                    // lands on the next unread character.
                    while (!IsDelimeter(input[i]) && !IsOperator(input[i]))
                    {
                        output += input[i];

                        i++;
                        if (i == input.Length) break;
                    }

                    output += " ";
                    i--;
                }

                if (IsOperator(input[i]))
                {
                    if (input[i] == '(')
                        operStack.Push(input[i]);
                    else if (input[i] == ')')
                    {

                        // A closing bracket moves operators to the output until it finds the
                        // matching '(', which is dropped. An unmatched ')' empties the stack, and
                        // Pop throws.
                        Char s = operStack.Pop();

                        while (s != '(')
                        {
                            output = output + s.ToString() + ' ';
                            s = operStack.Pop();
                        }
                    }
                    else
                    {

                        // Before pushing, pops every operator whose priority is at least the
                        // incoming one's.
                        while (operStack.Count > 0 && GetPriority(input[i]) <= GetPriority(operStack.Peek()))
                            output = output + operStack.Pop().ToString() + " ";

                        operStack.Push(Char.Parse(input[i].ToString()));
                    }
                }
            }
            // Operators still on the stack follow in pop order: "3+4*2" becomes "3 4 2 * + ".
            while (operStack.Count > 0)
                output = output + operStack.Pop() + " ";

            return output;
        }

        public static Double Counting(String input)
        {
            Double result = 0;
            Stack<double> temp = new Stack<double>();

            for (int i = 0; i < input.Length; i++) //Для каждого символа в строке

            {
                if (Char.IsDigit(input[i])) //Если символ - цифра, то читаем все число и записываем на вершину стека
                {
                    string a = string.Empty;

                    while (!IsDelimeter(input[i]) && !IsOperator(input[i])) 
                    {
                        a += input[i]; 
                        i++;
                        if (i == input.Length) break;
                    }
                    temp.Push(double.Parse(a)); 
                    i--;
                }
                else if (IsOperator(input[i])) 
                {
                    // a is the right operand and b the left, since b was pushed first. In "3 4 2 *
                    // + " the * gives 4 * 2 = 8 and the + gives 3 + 8 = 11. An operator with fewer
                    // than two values below it makes Pop throw.
                    Double a = temp.Pop(); 
                    Double b = temp.Pop(); 
                    switch (input[i]) 
                    {
                        case '+': result = b + a; break;
                        case '-': result = b - a; break;
                        case '*': result = b * a; break;
                        case '/': result = b / a; break;
                        case '^': result = Double.Parse(Math.Pow(Double.Parse(b.ToString()), Double.Parse(a.ToString())).ToString()); break;

                    }
                    temp.Push(result);
                }
            }
            // The last result stays on top. Empty input leaves the stack empty, and Peek throws.
            return temp.Peek(); //Возвращаем результат
        }
    }
}
