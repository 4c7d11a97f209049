/*
 * Holds a fixed table of which of five parameters each command accepts. The constructor fills the
 * table once. GetCommand looks up a command and returns its array, always ordered X, Y, Z, R, M.
 */
using System.Collections.Generic;

namespace GalbeVia
{
	/// <summary>
	/// Pairs one parameter with a flag saying whether the command may use it.
	/// </summary>
	public struct AccessParametrs
	{
		public ParserParametrs Parametr;
		public bool Access;
		public AccessParametrs(ParserParametrs _Parametr, bool _Access)
		{
			Parametr = _Parametr;
			Access = _Access;
		}
		public bool GetAccess()
		{
			return Access;
		}
	}
	public class ParserCommand
	{
		private Dictionary<ParserCommands, AccessParametrs[]> DictionaryCommand;
		public int massLine = 6; 
		public int massRows = 5;
		
		
		
		public ParserCommand()
		{
			DictionaryCommand = new Dictionary<ParserCommands, AccessParametrs[]>();
			
			
			// pcAdd allows all five parameters and pcDel only X, Y and Z. pcSetR adds R to those
			// three, and pcSetM adds M.
			DictionaryCommand.Add(ParserCommands.pcAdd, new []{new AccessParametrs(ParserParametrs.ppX, true),
				new AccessParametrs(ParserParametrs.ppY, true),
				new AccessParametrs(ParserParametrs.ppZ, true),
				new AccessParametrs(ParserParametrs.ppR, true),
				new AccessParametrs(ParserParametrs.ppM, true)});
			
			DictionaryCommand.Add(ParserCommands.pcDel, new []{new AccessParametrs(ParserParametrs.ppX, true),
				new AccessParametrs(ParserParametrs.ppY, true),
				new AccessParametrs(ParserParametrs.ppZ, true),
				new AccessParametrs(ParserParametrs.ppR, false),
				new AccessParametrs(ParserParametrs.ppM, false)});
			DictionaryCommand.Add(ParserCommands.pcSetR, new []{new AccessParametrs(ParserParametrs.ppX, true),
				new AccessParametrs(ParserParametrs.ppY, true),
				new AccessParametrs(ParserParametrs.ppZ, true),
				new AccessParametrs(ParserParametrs.ppR, true),
				new AccessParametrs(ParserParametrs.ppM, false)});
			DictionaryCommand.Add(ParserCommands.pcSetM, new []{new AccessParametrs(ParserParametrs.ppX, true),
				new AccessParametrs(ParserParametrs.ppY, true),
				new AccessParametrs(ParserParametrs.ppZ, true),
				new AccessParametrs(ParserParametrs.ppR, false),
				new AccessParametrs(ParserParametrs.ppM, true)});
		}
		public AccessParametrs[] GetCommand(ParserCommands Com)
		{ 
			AccessParametrs[] Val;
			// For a command with no entry, TryGetValue leaves Val null, so callers get null rather
			// than an exception.
			DictionaryCommand.TryGetValue(Com, out Val);
			return Val;
		}
	}
}
