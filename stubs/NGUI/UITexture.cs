// Stand-in for NGUI's UITexture: a widget that draws nothing.
public class UITexture : UIWidget
{
}
