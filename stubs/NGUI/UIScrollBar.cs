// Stand-in for NGUI's UIScrollBar: a progress bar the player drags.
public class UIScrollBar : UIProgressBar
{
}
