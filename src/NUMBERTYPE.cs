/// <summary>
/// Unity stores serialized enums by number, so renumbering would change saved data.
/// </summary>
[System.Serializable]
public enum NUMBERTYPE //: int
{
    BASE                        = 0,                // 고정 값
    PLUS                        = 1,                // 추가 ( 1 = 1%, 2 = 2% )
    CHANCE                      = 2,                // 확률 ( 1 = 1%, 2 = 2% ) - 퍼센트( 1 = 1 )
}
