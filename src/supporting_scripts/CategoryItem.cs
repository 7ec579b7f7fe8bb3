namespace ZaltaLix
{
    // CategoryItem defines a UI element which represents a trend category within the tracking menu
	public class CategoryItem
	{
        // categoryIndex
        // 0 - subject behavior
        // 1 - suspect behavior
        // 2 - background
        // 3 - physical evidence
        // 4 - technical data
        // 5 - misc information

        // Construct Data
        private int categoryIndex;
        private string categoryName;

        // Constructor
        public CategoryItem(int pCategoryIndex, string pCategoryName)
        {
            // The index is stored as given. Nothing checks it against the 0–5 list above or
            // against the name.
            categoryIndex = pCategoryIndex;
            categoryName = pCategoryName;
        }

        // Properties
        // The specific category this element refers to
        public int CategoryIndex
        {
            get { return categoryIndex; }
            set { categoryIndex = value; }
        }

        /// The name of the category
        public string CategoryName
        {
            get { return categoryName; }
            set { categoryName = value; }
        }

	}
}
