using System;

namespace LinkExtractor
{
    public class Filter
    {
        private String id = "";
        private String filterText = "";
        private String action = "";

        /// <summary>
        /// The id must parse as an integer, or Int32.Parse throws. Values below 10 get a leading
        /// zero ("3" becomes "03"); 10 and above are kept as given.
        /// </summary>
        public Filter(String id, String action, String filterText)
        {
            this.filterText = filterText;
            this.action = action;
            if (Int32.Parse(id) < 10) {
                this.id = "0" + id;
            }
            else {
                this.id = id;
            }
        }

        public String ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public String Action
        {
            get
            {
                return action;
            }
        }

        public String FilterText
        {
            get 
            {
                return filterText;
            }
            set 
            {
                filterText = value;
            }
        }
    }
}
