// Token: 0x020007EE RID: 2030
public class ToyDrums : ToyXylophone
{
}
