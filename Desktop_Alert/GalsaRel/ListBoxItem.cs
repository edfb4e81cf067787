namespace GalsaRel.Utils.Winform
{
    //an item of a list or combo box: shows its text, keeps its data
    public class ListBoxItem
    {
        public string Text { get; set; }
        public object ItemData { get; set; }

        public ListBoxItem(string text, object itemData)
        {
            Text = text;
            ItemData = itemData;
        }

        /// <summary>
        /// list and combo boxes display ToString, so this decides what the user sees
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
