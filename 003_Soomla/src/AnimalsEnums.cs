/// <summary>
/// Two enums: the life stages an animal grows through, numbered upward from Egg at zero, and the
/// one activity it is currently in.
/// </summary>
public enum AnimalLifeTypes
{
    None = -0x00000001,
    Egg = 0x00000000,
    Newborn = 0x00000001,
    Baby = 0x00000002,
    Adult = 0x00000003,
    Null = 0x00000004,
}

public enum AnimalState
{
    None,
    Walking,
    Running,
    Waiting,
    Dragging,
    GetBackUp,
    Talking,
    InToy,
    Eating,
    InPod,
    Sleeping,
    PhysicsTakeOver,
    MidAir,
    ShowAffection,
    Pooping,
    InBed,
    WaitingForFood,
    StopForFood,
    Dizzy,
}
