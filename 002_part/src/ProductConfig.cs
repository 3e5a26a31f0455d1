// The product's settings; this build keeps none apart from the code, so there is nothing to fetch.
public class ProductConfig
{
    public static void Init()
    {
    }
}
