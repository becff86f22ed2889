/*
 * Wraps one IBluehostCredentialsModel as a grid row the user can tick. Every credential value is
 * read straight from the wrapped item, and only the selection flag is held here, with change
 * notices sent through BindableBase.
 */
using Prism.Mvvm;

namespace AlriVan.JaldeVio.WPF.Models
{
    /// <summary>
    /// A credentials row that the user can select in a grid.
    /// </summary>
    public class BindableCredentialModel : BindableBase, IBluehostCredentialsModel
    {
        private readonly IBluehostCredentialsModel _item;
        private bool _isSelected;

        public BindableCredentialModel(IBluehostCredentialsModel item)
        {
            _item = item;
        }

        public bool IsSelected
        {
            get => _isSelected;
            // SetProperty raises PropertyChanged only when the value actually changes, so setting
            // the same selection twice notifies once.
            set => SetProperty(ref _isSelected, value);
        }

        public string EmailPassword => _item.EmailPassword;
        public string Facname => _item.Facname;
        public string RSPEmail => _item.RSPEmail;
        public string RSPPassword => _item.RSPPassword;
        public string RSPUsername => _item.RSPUsername;
        public string BigId => _item.BigId;
        public bool IsEmailSent => _item.IsEmailSent;
    }
}
