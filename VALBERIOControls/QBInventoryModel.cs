/*
 * Holds inventory items for binding and fills them from a SQLite table. QBInvItem keeps a counted
 * quantity, an on-hand quantity and a unit amount. From these it derives the quantity difference
 * and its money value, and it raises a change notification for each property that actually
 * changes. QBInvItemsCollection owns an observable list of such items, and its Load runs a grouped
 * query on invBarcodeLog and appends one item per result row.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using VALBERIO.Database2;
using System.Text;

namespace VALBERIO.Controls
{
    /// <summary>
    /// A class to contain inventory item properties
    /// </summary>
    public class QBInvItem : NotifyPropertyChangedAbs
    {
        #region Fields
        private decimal amount;
        private string fullName;
        private string description;
        private string barcode;
        private int count;
        private int onHand;
        private int difference;
        private decimal amountDiff;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default: the strings are null and the numbers, including
        /// amount, are zero.
        /// </summary>
        public QBInvItem()
        {
        }
        public QBInvItem(string fullName, string desc, string barcode, int count, int onHand, decimal amount)
        {
            this.fullName = fullName;
            this.description = desc;
            this.barcode = barcode;
            this.count = count;
            this.onHand = onHand;
            this.amount = amount;
            // The differences are worked out here and again whenever Count or OnHand is set.
            // Example: count 7, onHand 10, amount 2.5 gives difference -3 and amountDiff -7.5.
            this.difference = count - onHand;
            this.amountDiff = difference * this.amount;
        }
        #endregion

        #region Properties
        public string FullName
        {
            get { return fullName; }
            set
            {
                // Returning on an equal value means bindings get no change notice when nothing
                // changed; every setter here follows the same rule.
                if (fullName == value) return;
                fullName = value;
                OnPropertyChanged("FullName");
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                if (description == value) return;
                description = value;
                OnPropertyChanged("Description");
            }
        }
        public string Barcode
        {
            get { return barcode; }
            set
            {
                if (barcode == value) return;
                barcode = value;
                OnPropertyChanged("Barcode");
            }
        }
        public int Count
        {
            get { return count; }
            set
            {
                if (count == value) return;
                count = value;
                OnPropertyChanged("Count");
                // Setting Difference and AmountDiff through their properties rather than their
                // fields raises their notifications too. AmountDiff must come second because it
                // reads the freshly updated difference field. Example: Count going from 7 to 8
                // with onHand 10 and amount 2.5 gives Difference -2 and AmountDiff -5.0.
                Difference = count - onHand;
                AmountDiff = difference * amount;
            }
        }
        public int OnHand
        {
            get { return onHand; }
            set
            {
                if (onHand == value) return;
                onHand = value;
                OnPropertyChanged("OnHand");
                Difference = count - onHand;
                AmountDiff = difference * amount;
            }
        }
        public int Difference
        {
            get { return difference; }
            set
            {
                if (difference == value) return;
                difference = value;
                OnPropertyChanged("Difference");
            }
        }
        public decimal AmountDiff
        {
            get { return amountDiff; }
            set
            {
                if (amountDiff == value) return;
                amountDiff = value;
                OnPropertyChanged("AmountDiff");
            }
        }
        #endregion

        #region Static Methods
        public static string DtNow()
        {
            // Uses local time in a year-first, 24-hour, zero-padded pattern, so the strings sort
            // in time order.
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion
    }


    /// <summary>
    /// A collection of inventory items
    /// </summary>
    public class QBInvItemsCollection : NotifyPropertyChangedAbs
    {
        #region Fields
        private ObservableCollection<QBInvItem> invItems;
        #endregion

        #region Constructors
        public QBInvItemsCollection()
        {
            invItems = new ObservableCollection<QBInvItem>();
        }
        #endregion

        #region Properties
        public ObservableCollection<QBInvItem> InvItems
        {
            get { return invItems; }
            set 
            {
                // The list is replaced without an equality check. Later Load calls add their items
                // to whichever list is current.
                invItems = value;
                OnPropertyChanged("InvItems");
            }
        }
        #endregion

        #region Functions
        public void Load(SQLiteHandler db, string tableName)
        {
            StringBuilder sb = new StringBuilder("SELECT fullName, count, serialNum FROM invBarcodeLog WHERE state='I' AND invId=");
            long invId;
            // A numeric id is written into the query as a bare number. Any other text is quoted
            // with its single quotes doubled, and null becomes an empty quoted string.
            if (long.TryParse(tableName, out invId))
            {
                sb.Append(invId);
            }
            else
            {
                sb.Append("'");
                sb.Append((tableName ?? string.Empty).Replace("'", "''"));
                sb.Append("'");
            }
            sb.Append(" GROUP BY serialNum, fullName;");
            using (System.Data.Common.DbDataReader dr = db.ExecuteReader(sb.ToString()))
            {
                // Rows are appended without clearing the list first, so calling Load twice adds
                // each group again.
                while (dr.Read())
                {
                    string fullName = dr.GetValue(0).ToString();
                    // A NULL count arrives as DBNull, and Convert.ToInt32 throws on it.
                    int count = System.Convert.ToInt32(dr.GetValue(1));
                    string serialNum = dr.GetValue(2).ToString();
                    // Each item gets an empty description and barcode, onHand 100 and amount 5.0.
                    // A row with count 7 therefore shows Difference -93 and AmountDiff -465.0.
                    QBInvItem item = new QBInvItem(fullName, string.Empty, string.Empty, count, 100, 5.0M);
                    invItems.Add(item);
                }
            }
        }
        #endregion
    }
}
