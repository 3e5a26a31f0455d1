// Stand-in for MiniJSON (a small JSON library bundled with Unity projects): Serialize, handed on to System.Text.Json.
namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object inObject)
        {
            return System.Text.Json.JsonSerializer.Serialize(inObject);
        }
    }
}
