//物品主类型
public enum ItemType
{
    Equipment = 1,
    Car = 2,
}

//物品子类型
public enum EItemSubType
{
    BALL = 1,
    ROAD = 2,
}

//装备状态, 与 ItemAttrib.Equiped 对应
public enum PlayerEquipeState
{
    Take_Off = 0,
    Put_On = 1,
}

//物品品质, 从1开始 (抽球权重下标 i 对应品质 i+1)
public enum EItemQuality
{
    GREEN = 1,
    BLUE,
    PURPLE,
    ORANGE,
    GOLD,
}

//场景类型, 读自 LevelSetup.Type
public enum ESceneType
{
    STARTUP = 0,
    LOGIN = 1,
    MAIN = 2,
    INGAME = 3,
}

//关卡类型, 同样读自 LevelSetup.Type, 取值不能与 ESceneType 重复
public enum LevelType
{
    Mix = 10,
}

public enum EMessageStyle
{
    OK_CANCEL,
    OK,
    CANCLE,
}

public static class GameHelper
{
    //关卡难度, 也是 PveRecordData.Difficulty 的下标
    public enum ELevelDifficult
    {
        SIMPLE = 0,
        COMMON = 1,
        DIFFICULT = 2,
    }
}
