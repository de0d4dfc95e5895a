/// <summary>
/// Plain enums for game, scene and panel state, game mode, characters, enemy kinds, pets, pet
/// attacks and the single boss kind; none assigns explicit values, so each starts at 0.
/// </summary>
public enum StateGamePlay
{
    NONE,
    PAUSE,
    COMPLETE,
    MORELIVE,
    DEAFEATED,
    UNLOCK
}

public enum StateScene
{
    HOME,
    SELECTLEVEL,
    GAMEPLAY
}

public enum ModeGame
{
    Classic,
    ENDLESS,
    PvP
}

public enum TypeCharacter
{
    Player1,
    Player2,
    Player3
}

public enum TypeEnemy
{
    enemy1, enemy2, enemy3, enemy4, enemy5, enemy6, enemy7, enemy8, enemy9, enemy10,
    enemy11, enemy12, enemy13, enemy14, enemy15, enemy16, enemy17, enemy18, enemy19, enemy20,
    enemy21, enemy22, enemy23, enemy24, enemy25, enemy26
}

public enum TypePet
{
    Pet1,
    Pet2
}

public enum TypeAttackPet
{
    Shoot,
    Freeze
}

public enum TypeBoss
{
    Boss1
}
