// Stand-in for the NaughtyAttributes editor-attribute package (the game imports the namespace and uses nothing from it).
namespace NaughtyAttributes
{
    internal class ButtonAttribute : System.Attribute
    {
    }
}
