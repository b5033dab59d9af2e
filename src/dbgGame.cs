/*
 * Declares an empty dbgGame component plus shared enums for HermesEvent, MotoEnum, StatusEnum and
 * Page_E values.
 */
using UnityEngine;

public class dbgGame : MonoBehaviour {

}

public enum HermesEvent{MotoSelected, StartGame, SwitchCamera, LoopPointReached, GotCoin}
public enum MotoEnum{Harley=0, Cross=1, Police=2, Race=3}
public enum StatusEnum {None=0, Market=1, Play=2, Pause=3, End=4}
public enum Page_E{None=0, StartPage=1, InGamePage=2, GameOverPage=3, PausePage=4, MarketPage=5, LoadingPage=6}
