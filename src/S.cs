/// <summary>
/// Groups string constants into nested static classes so every caller uses one spelling for each
/// key. Scene holds scene names and Tag holds object tags, while Logdog holds log category labels
/// that all end in the same suffix. DbRefName holds database path names, StateEvent and StateArgs
/// hold state machine event names and argument keys, and Analytics nests one event name and one
/// parameter name. AnimatorTrigger holds animator trigger names and RPC holds remote call names.
/// Because every value is matched as text, a typo or rename on either side breaks the match without
/// any compile error.
/// </summary>
public static class S
{
    public static class Scene
    {
        public const string MainMenu = "MainMenu";
        public const string Game = "Game";
        public const string PostMatch = "PostMatch";
    }

    public static class Tag
    {
        public const string StoneLibrary = "StoneLibrary";
        public const string GameSystem = "GameSystem";
        public const string PlayerHand = "PlayerHand";
        public const string OpponentHand = "OpponentHand";
        public const string Slots = "Slots";
        public const string CharacterLibrary = "CharacterLibrary";
    }

    public static class Logdog
    {
        public const string Launcher = "Launcher#LOGD";
        public const string Firebase = "Firebase#LOGD";
        public const string Facebook = "Facebook#LOGD";
        public const string StateMachine = "StateMachine#LOGD";
        public const string Net = "Net#LOGD";
        public const string Storage = "Storage#LOGD";
        public const string GameDirector = "GameDirector#LOGD";
        public const string ComputerAI = "ComputerAI#LOGD";
        public const string Error = "Error#LOGD";
    }

    public static class DbRefName
    {
        public const string WatchLists = "watchLists";
        public const string MyGames = "myGames";
        public const string GameRecords = "gameRecords";
        public const string Users = "users";
        public const string Loadouts = "loadouts";
    }

    public static class StateEvent
    {
        public const string Success = "Success";
        public const string Fail = "Fail";
        public const string EmailNotVerified = "EmailNotVerified";
        public const string ChangeName = "ChangeName";
        public const string Refresh = "Refresh";
        public const string FacebookLogin = "FacebookLogin";
    }

    public static class StateArgs
    {
        public const string Error = "Error";
        public const string JellyUserJson = "JellyUserJson";
        public const string GameRecordJson = "GameRecordJson";
        public const string GameRecordDatabaseRefList = "GameRecordDatabaseRefList";
        public const string GameRecordDatabaseRef = "GameRecordDatabaseRef";
    }

    public static class Analytics {
        public static class Event {
            public const string CustomErrorEvent = "custom_error_event";
        }
        public static class Parameter {
            public const string Message = "message";
        }
    }

    public static class AnimatorTrigger
    {
        public const string Swing = "Swing";
        public const string Pulse = "Pulse";
        public const string Push = "Push";
        public const string Protect = "Protect";
        public const string Slam = "Slam";
        public const string Draw = "Draw";
    }

    public static class RPC
    {
        public const string OnOpponentStoneDraw = "OnOpponentStoneDraw";
        public const string OnOpponentStoneMove = "OnOpponentStoneMove";
        public const string OnOpponentTimeOut = "OnOpponentTimeOut";
        
        /// <summary>
        /// Game 화면으로 전환하면서 정보를 전달하는 과정에서 지연이 발생하는데 Launcher에서 정보를 보내줘도 Game에서 정보를 받는 곳이 등록되어 있지 않을 수 있다.
        /// </summary>
        public const string InitSlaveInfo = "InitSlaveInfo";
        public const string ReplySlaveInfo = "ReplySlaveInfo";
    }
}
