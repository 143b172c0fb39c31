// Stand-in for TextMeshPro, which can't be had here: a component that holds its text.
namespace TMPro
{
	public class TextMeshPro : UnityEngine.Component
	{
		public string text;
	}
}
