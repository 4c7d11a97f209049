using System;
using System.Collections.Generic;


namespace GalbeVia
{
    //координаты в контейнерах команд
	public struct PositionCor
    {
		public int x;
		public int y;

		public PositionCor(int _x, int _y)
        {
			x = _x; y = _y;
		}

		public PositionCor(PositionCor Pos)
        {
			x = Pos.x; y = Pos.y;
		}
	}

    //Тип КОМАНДА. Может быть ссылкой на функцию. И непосредственно флагом ДЕЙСТВИЯ
	public class Command
    {
		public bool reference;
		public PositionCor refPosition;
		public Commands Com;

        public Command(Commands _Com)
        {
			reference = false;
			Com = _Com;
		}
		
        //NumberElem-будет всегда 0
        public Command(int NumberFun,int NumberElem = 0)
        {
			reference = true;
			refPosition = new PositionCor(NumberElem, NumberFun);
		}

		public Commands GetCommand()
        {
			return Com;
		}
	}

    //Главный тип. 
	public class Transporter 
    {
		private const char DELIMETER_PARAMETERS = '#';
		private const int BeginColConteinerPosition = 16;
		//Не трогаем.
		private const int FunctionColConteinerPosition = 8;

		public List<int> MaxNEContainer;//Максимальное количество команд в ячейках для каждой функции

		public List<List<Command>> ListCommand;
        
        //Для хранения фактического количества команд в каждой функции.
		public List<int> NEContainer;//Верный спиоск

		private List<bool> AccessFunc;//Доступ к функциям при упоминании её где то(ссылке).

		private PositionCor StartPosition;

		public PositionCor CurPosition;//Координаты текущей команды

		public int NumberSteps, NumberReferens;//Счетчики EXIT EXEC REFRENUS

		public bool Active;//Активность транспортера.Если false, то соответственно выключен Транспортер - бот не играет. 

		public	PositionCor PrevPosition;

		private	Stack<PositionCor> StackFun;//Стек для реализации обаботки функци - ссылок.

		public Transporter()
        {
			Active = false;
			PrevPosition = new PositionCor(0, -1);
			StartPosition = new PositionCor(0, 0);
			CurPosition = new PositionCor(StartPosition);

			NEContainer = new List<int>();
			AccessFunc = new List<bool>();
		}

        public void Initial(int NumbersConteiner,List<int> _MaxNEContainer)
        {
			MaxNEContainer = _MaxNEContainer;
			

			if (NumbersConteiner < 3)
				NumbersConteiner = 3;
			ListCommand = new List<List<Command>>();
			NEContainer = new List<int>();
			AccessFunc = new List<bool>();



			NumberSteps = 0; NumberReferens = 0;

			for (int i = 0; i < NumbersConteiner; i++)
            {
				ListCommand.Add(new List<Command>());
				NEContainer.Add(0);
				AccessFunc.Add(false);
			}

			StartPosition = new PositionCor(0, 0);
			CurPosition = new PositionCor(StartPosition);
			StackFun = new Stack<PositionCor>();

			Active = true;
		}

        //Инициализирует транспортер. Добавляет функции в программу. Добавляет команды в функции.
        public void Initial(int NumbersConteiner)
        {
			if (NumbersConteiner < 3)
				NumbersConteiner = 3;
			ListCommand = new List<List<Command>>();
			NEContainer = new List<int>();
			AccessFunc = new List<bool>();



			NumberSteps = 0; NumberReferens = 0;

			for (int i = 0; i < NumbersConteiner; i++)
            {
				ListCommand.Add(new List<Command>());
				NEContainer.Add(0);
				AccessFunc.Add(false);
			}

			StartPosition = new PositionCor(0, 0);
			CurPosition = new PositionCor(StartPosition);
			StackFun = new Stack<PositionCor>();

			Active = true;
			
		}
	
		public void AddCommand(int NumberC, Commands Com)
		{
			if (NEContainer[NumberC] < MaxNEContainer[NumberC])
			{
				ListCommand[NumberC].Add(new Command(Com));
				NEContainer[NumberC]++;
			}

		}

		public void AddCommand(int NumberC, int RefNumberFun)
		{
            if (NEContainer[NumberC] < MaxNEContainer[NumberC])
            {
                ListCommand[NumberC].Add(new Command(RefNumberFun,0));
                NEContainer[NumberC]++;
            }
		}

		public void Clear()
        {
			for (int i = 0; i < ListCommand.Count; i++)
            {
				ListCommand[i].Clear();
				NEContainer[i] = 0;
			}

			PrevPosition = new PositionCor(0, -1);
			CurPosition = new PositionCor(StartPosition);
			Active = false;

			StackFun.Clear();
			NumberReferens = 0;
			NumberSteps = 0;
		}

        //Возвращает - команду, которую нужно выполнить. 
		public Commands GetCommand()
        {
			if (!Active || ListCommand[CurPosition.y].Count == 0)
				return Commands.cmdNone;

			while (ListCommand[CurPosition.y][CurPosition.x].reference)
            {
				if (StackFun.Count > 500)//Стек для функций - ссылок
                {
					Active = false;
					return Commands.cmdNone;
				}
				StackFun.Push(CurPosition);
				NumberReferens++;
				CurPosition = ListCommand[CurPosition.y][CurPosition.x].refPosition;
				AccessFunc[CurPosition.y] = true;
				if (ListCommand[CurPosition.y].Count == 0)
					return Commands.cmdNone;
			}

			NumberSteps++;


			Commands tCommand = ListCommand[CurPosition.y][CurPosition.x].GetCommand();

			while (Active && !StepCarriage())
            {
				if (StackFun.Count == 0)
				{
					Active = false;
				}
				else
                {
					AccessFunc[CurPosition.y] = false;
					CurPosition = StackFun.Pop();
				}
			}

			return tCommand;

		}

        //Перед каждым выполнением команды. Происходит переход к следующей. В случае, указанной ссылкиме, происходит запись позиции где находится ссылка в стек.
        //А так Двигаем мы координату x при каждом обращении.
		private bool StepCarriage()
        {
			bool tValue = true;

            if (!ListCommand[CurPosition.y][CurPosition.x].reference)
            {
				PrevPosition = new PositionCor(CurPosition);
			}

			CurPosition.x++;
			

			if (CurPosition.x >= NEContainer[CurPosition.y]){
				tValue = false;
			}

			return tValue;
		}

        //Положение в первоначальную. Bool-заглушка, которая не сбрасывает боту активность.
		public void ResetPosition(bool TurretValue = false)
        {
			PrevPosition = new PositionCor(0, -1);
			CurPosition = new PositionCor(StartPosition);
			NumberSteps = 0;
			NumberReferens = 0;

			if ((ListCommand != null) && !TurretValue)
            {
				Active = false;
			}

			if (AccessFunc != null)
            {
				for (int i = 0; i < AccessFunc.Count; i++)
                {
					AccessFunc[i] = false;
				}
			}
		}

        //Команды
		public string ShowCommand()
		{
			//Копирование программы для боя
			string ProgramCore = string.Empty;
				for (int j = 0; j < ListCommand.Count; j++) {
					for (int i = 0; i < MaxNEContainer[j]; i++) {
		
							if (i != 0)
									ProgramCore += ',';

							if (i >= ListCommand[j].Count)
									ProgramCore += "0";
							else if (ListCommand[j][i].reference)
							{
										switch (ListCommand[j][i].refPosition.y)
												{
											case 1:
												ProgramCore += (int)Commands.cmdFunctionOne;
												break;
										case 2:
											ProgramCore += (int)Commands.cmdFunctionTwo;
												break;

										}
							}
							else
									ProgramCore += (int)ListCommand[j][i].Com;
						
					}
					ProgramCore += DELIMETER_PARAMETERS;
				}

				ProgramCore += NumberSteps;
				ProgramCore += DELIMETER_PARAMETERS;
				ProgramCore += NumberReferens;

                return ProgramCore;
		}
	} 

}
