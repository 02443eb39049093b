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
        int _num = (int)(_type - 1);
        if (_num - SmallAmount < 0)
        {
            return UnicornType.Small;
        }
        if (_num - (SmallAmount + TallAmount) < 0)
        {
            return UnicornType.Tall;
        }

        if (_num - (SmallAmount + TallAmount + FlyingAmount) < 0)
        {
            return UnicornType.Flying;
        }

        return UnicornType.Null;
    }
}
