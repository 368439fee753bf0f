using UnityEngine.Purchasing;

public class UIAPProductData
{
    public string id;
    public ProductType type;

    public UIAPProductData(string id, ProductType type)
    {
        this.id = id;
        this.type = type;
    }
}
