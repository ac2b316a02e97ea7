/*
 * Declares data access calls for a user, game records and loadouts; three take a StateMachine.
 */
using RSG;

public interface IDao
{
    void GetJellyUser(StateMachine stateMachine);
    void PutJellyUser(StateMachine stateMachine);
    void GetGameRecord(StateMachine stateMachine, GameRecordDatabaseRef gameRecordDatabaseRef);
    void SaveLoadouts();
}
