/*
 * Shared enums, and the Sensor interface, used by the game objects and game logic.
 */
using System.Collections.Generic;

namespace GalbeVia
{

public enum TypeLoadGameMode { Test, Locale, Net };
public enum TypeSensors { SNone, SCompas, SRangeFinder, SRelativelyRangeFinder, SAtributeHealth, SAtributeEnergy, SAtributePick };
    
/// <summary>
/// Cast to int in GSwitch.SetMaterial's texture name, so reordering members changes which texture
/// loads; actNone is 0.
/// </summary>
public enum Actions { actNone, actTurnOn, actSelect, actUse };
public enum ParserCommands { pcAdd, pcDel, pcSetR, pcSetM, pcAddP, pcResize };
public enum ParserParametrs { ppX, ppY, ppZ, ppR, ppM };

/// <summary>
/// dirNull is 0 and is the default dir for GResetLevel; dirTop and dirBottom have no case in the
/// facing switches.
/// </summary>
public enum Directions { dirNull, dirNorth, dirEast, dirSouth, dirWest, dirTop, dirBottom };

public enum Commands
{
    cmdNone, cmdMoveForward, cmdTurnLeft, cmdTurnRight, cmdJump, cmdActivate, cmdMoveLeft, cmdMoveRight, cmdMoveBackward, cmdPick, cmdAttack, cmdRecharge, cmdSelfRecharge,
              cmdTurnTop, cmdTurnBottom, cmdMoveTop, cmdMoveBottom, cmdFunctionOne, cmdFunctionTwo, cmdHack, cmdBuild, cmdCell
}

/// <summary>
/// Also cast to int for the texture name, where tgoTeleport is 0 and tgoSwitch is 1.
/// </summary>
public enum TypeGameObject
{
    tgoTeleport, tgoSwitch, tgoResource, tgoBarrier, tgoPlayer, tgoHuman, tgoPicker, tgoEnergyBot, tgoScout, tgoTurret, tgoLamp, tgoNone
}

public enum VictoryConditions
{
    vicNone, vicCollectAllResources, vicInPresence, vicActiveLamp
}

public enum Reliefs { rlfNone, rlfCube, rlfPipe }
public enum Materials
{
    matAtomic, matMetalBlueCorner, matZebra, matWaves, matOldSteel, matLabyrinth, matOldSteelWithLamp, matSmallHexagon, matOctagons, matChain, matNeonSquares,
    matMalevich, matRoof, matSpaceDeck, matPlates, matFloor, matRivets, matRustyDeck, matRustyDeck2, matDaleck
};
public enum SkyBoxs { skySaturnStyle, skyBlueGalaxy, skyYellowPlanet, skyRedNebula, skyRedGiantPlanet, skyVioletNebula, skyStarWars };
public enum TypeCycle { For, While, DoWhile }


/// <summary>
/// Update receives the object table keyed by string, the map and an optional player name, all
/// passed by ref except the name. ShowResult returns its readings as string key and value pairs.
/// </summary>
public interface Sensor
{
    void Update(ref Dictionary<string, TGameObject> ArrayObject, ref TMap Map, string NamePlayer = "");
    Dictionary<string, string> ShowResult();
}

public enum Windows { winLogin, winGame, winLern, winDownload, winSelectEvents, winSelectLevels, winNone }

}
