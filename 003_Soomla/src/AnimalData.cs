/// <summary>
/// Holds one animal's type, life type, id and unicorn category. Init derives the id and category
/// from the type's enum value minus one. GetUnicornTypeFromAnimalType maps that zero-based index
/// onto consecutive ranges: indexes up to 10 are Small, 11 to 20 are Tall, 21 to 30 are Flying, and
/// the rest are Null. For example, type value 15 gives index 14; 14 - 11 is not negative but 14 -
/// 21 is, so the result is Tall.
/// </summary>
public class AnimalData
{
    public int id;
    public AnimalTypes type;

    public AnimalLifeTypes lifeType;

    public static int SmallAmount = 11;
    public static int TallAmount = 10;
    public static int FlyingAmount = 10;

    public UnicornType unicornType;

    public AnimalData()
    {

    }
    
    public void Init(AnimalTypes _type, AnimalLifeTypes _lifeType)
    {
        this.type = _type;
        this.lifeType = _lifeType;
        this.unicornType = AnimalData.GetUnicornTypeFromAnimalType(_type);
        this.id = (int)(_type - 1);
    }

    public static UnicornType GetUnicornTypeFromAnimalType(AnimalTypes _type)
    {
        int _index = (int)(_type - 1);
        if (_index - SmallAmount < 0)
        {
            return UnicornType.Small;
        }
        if (_index - (SmallAmount + TallAmount) < 0)
        {
            return UnicornType.Tall;
        }

        if (_index - (SmallAmount + TallAmount + FlyingAmount) < 0)
        {
            return UnicornType.Flying;
        }

        return UnicornType.Null;
    }
}
