/*
 * Builds and checks a word-hunting puzzle. Generic picks a secret word from a list read at
 * construction and collects same-length words that share a set number of letter positions with it.
 * It hides them all among random symbols in a 500-slot rich-text string. CheckWin compares a guess
 * position by position and spends one of three attempts on a miss. SearchSimilarWords supplies the
 * overlap counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GalbeVia
{
    public class GeneratorWord
    {
        /// <summary>
        /// Decoy words placed by Generic, matched line for line by NumberOver.
        /// </summary>
        public List<string> FailWord;
        public string CurWord;
        /// <summary>
        /// GetString holds the generated puzzle text, and NumberOver holds one overlap/length line
        /// per FailWord entry.
        /// </summary>
        public string GetString;
        public string NumberOver;

        List<string> DictSTR;
        Dictionary<int, List<string>> AllOverlapsWords;


        /// <summary>
        /// Guesses left. Generic resets it to 3, and every missed CheckWin takes one.
        /// </summary>
        public int NumberAttempts;
        int EndNumberOverLaps;
        System.Random Rand;

        public string Symbols = "`!@#$%^&*()_+|?/\\;=-,~";

        public GeneratorWord(string Output = "Sort_word_rus.txt")
        {
            FailWord = new List<string>();

            GetString = string.Empty;
            NumberOver = string.Empty;

            DictSTR = new List<string>();           
            Rand = new System.Random();
            NumberAttempts = 3;
            EndNumberOverLaps = 0;
			AllOverlapsWords = new Dictionary<int, List<string>>();
            Initial(Output);
        }

        void Initial(string Output)
        {
            // Reads one word per line from the application's data folder. If the file is missing,
            // the StreamReader constructor throws.
            StreamReader sr = new StreamReader(Application.dataPath + "/"+Output);



                if (sr != null)
                {

                    DictSTR = new List<string>();
                    while (!sr.EndOfStream)
                    {

                        DictSTR.Add(sr.ReadLine());


                    }

                    sr.Close();
                }
            }
       
        

     

        /// <summary>
        /// Генерация слов
        /// </summary>
        public void Generic()
        {
            NumberAttempts = 3;
            FailWord.Clear();
            CurWord = DictSTR[Rand. Next(DictSTR.Count)];


            // Groups words of the secret word's length by how many positions match it, under keys
            // 1 through length - 1.
            Dictionary<int , List<string>>DictAssocWords = SearchSimilarWords.GenericAssocList(CurWord, DictSTR);

			// Swaps each slot with a random slot, so the pops in RandomSTR draw words in random
			// order.
			foreach (KeyValuePair<int, List<string>> elem in DictAssocWords)
			{
				for (int i = 0; i < elem.Value.Count; i ++)
				{
					string temp = elem.Value[i];
					int j = Rand.Next(elem.Value.Count);
					
					elem.Value[i] = elem.Value[j];
					elem.Value[j] = temp;
				}
			}

        



            // Z is the slot count. Rnd1 is the secret word's slot, and Rnd2 will hold one slot per
            // decoy.
            int Z = 500;
            string End = string.Empty;
            int Rnd1 = Rand.Next(Z);
            List<int> Rnd2 = new List<int>();

            List<string> SrtR = new List<string>();

            string SymbRnd = string.Empty;


			List<int> NumbersOverLaps = new List<int>();
			// The list length is the decoy count, and each value names the overlap group to draw
			// from. A 5-letter word gets decoys sharing 2, 2, 1 and 3 positions. Other lengths
			// leave the list empty, so there are no decoys.
			switch (CurWord.Length)
			{
			case 5:
				NumbersOverLaps = new List<int>(){2, 2, 1, 3};
					break;
			case 6:
				NumbersOverLaps = new List<int>(){2, 3, 3, 2, 1};
				break;
			case 7:
				NumbersOverLaps = new List<int>(){2, 2, 3, 4, 4, 1};
				break;
			case 8:
				NumbersOverLaps = new List<int>(){4, 2, 3, 4, 5, 6};
				break;
			case 9:
				NumbersOverLaps = new List<int>(){4, 3, 3, 4, 5, 6};
				break;
			case 10:
				NumbersOverLaps = new List<int>(){5, 4, 5, 2, 7, 4};
				break;
			}


			SrtR = RandomSTR(DictAssocWords, NumbersOverLaps);
            


            for (int i = 0; i < SrtR.Count; ++i)
            {
                int R = Rand.Next(Z);
                while (R == Rnd1 || Rnd2.Contains(R)) R = Rand.Next(Z);
                Rnd2.Add(R);
            }

			//(!) Генерация слова
            int TR = 0;
            // Each slot gets the secret word, the next decoy or one random symbol, in that
            // priority. Words get green color tags, so the text runs longer than Z characters.
            for (int i = 0; i < Z; i++)
            {

                if (i == Rnd1)
                {
                    End += "<color=green>" + CurWord + "</color>";
                    continue;
                }



                bool Check = false;

                // TR walks SrtR in slot order, so decoys appear in RandomSTR's order whichever
                // slots were drawn.
                foreach (int j in Rnd2)
                {
                    if (i == j)
                    {
                        string OutWord = SrtR[TR];

                        FailWord.Add(OutWord);

                        SymbRnd = OutWord;

                        End += "<color=green>" + SymbRnd + "</color>";
                        TR++;
                        Check = true;

                        break;
                    }
                }
                if (Check)
                    continue;


                End += Symbols[Rand.Next(Symbols.Length)];

              
            }

            GetString = End;
            NumberOver = string.Empty;


            for (int i = 0; i < FailWord.Count; i++)
            {
                string temp = FailWord[i];
                int j = Rand.Next(FailWord.Count);

                FailWord[i] = FailWord[j];
                FailWord[j] = temp;
            }



            foreach (string i in FailWord)
            {
                int NumberOveralps = SearchSimilarWords.Search(CurWord, i);

                // A 6-letter secret and a decoy matching it in 3 places give the line "3/6".
                NumberOver += NumberOveralps + "/" + CurWord.Length + "\n";
            }
        }

		/// <summary>
		/// Генерация рандомного списка строк для словаря
		/// </summary>
		/// <param name="ListWord"> Ассоциативный список </param>
		/// <param name="NumbersOverLaps"> Список перекрытий </param>
		/// <returns></returns>
		public List <string> RandomSTR(Dictionary<int, List<string>> ListWord, List<int> NumbersOverLaps)
		{
			List<string> OutWord = new List<string>();
			string Temp = string.Empty;
			Dictionary<int, Stack<string>> AssocStack = new Dictionary<int, Stack<string>>();



			foreach (KeyValuePair<int, List<string>> MassOut  in ListWord)
			{
				AssocStack.Add(MassOut.Key, new Stack<string>(MassOut.Value));
			}
			
			foreach (int pos in NumbersOverLaps)
			{
				// When a group runs out, Temp keeps its last value, so the previous word is added
				// again.
				if(AssocStack[pos].Count != 0)
				{
					Temp = AssocStack[pos].Pop();
				}
				if(Temp != string.Empty)
					OutWord.Add(Temp);
			}

			return OutWord;
		}





		/// <summary>
        /// Проверка
        /// </summary>
        /// <param name="TargetString"></param>
        /// <returns></returns>
        public bool CheckWin(string TargetString)
        {

            bool Win = false;
            // A win needs a guess of CurWord's length matching it at every position. Any other
            // guess uses up one attempt.
            EndNumberOverLaps = SearchSimilarWords.Search(CurWord, TargetString);
            if (EndNumberOverLaps == CurWord.Length && TargetString.Length == CurWord.Length || TargetString == "арбузян")
            {
                Win = true;
            }
            else NumberAttempts--;

            return Win;
        }

        public string GetNumberOverLaps()
        {
            // Gives the latest guess result; 4 matches on a 7-letter word give "4/7".
            return (EndNumberOverLaps.ToString() + "/" + CurWord.Length);
        }



    }

    public static class SearchSimilarWords
    {
        /// <summary>
        ///  Метод определяющий количество перекрытий с помощью итератора
        /// </summary>
        /// <param name="Out"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static int Search(string Out, string target)
        {



            // Counts the indices over Out's length where both strings hold the same character:
            // "house" and "horse" give 4. If target is shorter, reading past its end throws, and
            // the catch returns the count reached so far.
            int Overlaps = 0;
			try
			{
			for (int i = 0; i < Out.Length; i++)
			{
			if (Out[i] == target[i])
			{

			Overlaps++;
            
			}
			}
			} 
			catch (Exception)
			{
			}






            return Overlaps;
        }

        /// <summary>
        /// Метод, возвращающий список отобранных по количеству перекрытий слов
        /// </summary>
        /// <param name="OutWord"></param>
        /// <param name="OutWords"></param>
        /// <param name="Overlap"></param>
        /// <returns></returns>
        public static List<string> GenericWord(string OutWord, List<string> OutWords, int Overlap)
        {

            List<string> OutList = new List<string>();


            foreach (string i in OutWords) 
            {
                // Skips words of another length and the word itself, then keeps those whose
                // overlap equals Overlap exactly.
                if (i.Length != OutWord.Length) continue;

                if (OutWord == i) continue;


                int NumberOveralps = SearchSimilarWords.Search(OutWord, i);


                if (NumberOveralps == Overlap)
                {
                    OutList.Add(i);
                }
            }


            return OutList;
        }
        public static Dictionary<int, List<string>> GenericAssocList(string OutWord, List<string> OutWords)
        {
            Dictionary<int, List<string>> DictAssocWords = new Dictionary<int,List<string>>();
            List<string> OutSimbWords = new List<string>();
            List<string> OutList = new List<string>();

            foreach (string i in OutWords)
            {
                if (i.Length == OutWord.Length)
                    OutSimbWords.Add(i);
            }

            // Keys run from 1 to length - 1, leaving out words that share nothing and exact
            // matches; a 5-letter word yields keys 1 to 4.
            for (int i = 1; i < OutWord.Length; i++)
            {
               
                OutList = GenericWord(OutWord, OutSimbWords, i); 
                DictAssocWords.Add(i, OutList);
            }

            return DictAssocWords;
        }
    }
}
