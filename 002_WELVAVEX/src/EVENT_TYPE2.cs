public struct EVENT_TYPE2
{
    // Type
    public const int DIFFICULTY                     = 4; // 난이도
    public const int VALUE                          = 5; // 수치 값 
}
