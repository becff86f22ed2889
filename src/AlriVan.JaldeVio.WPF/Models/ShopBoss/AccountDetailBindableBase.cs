/*
 * Bindable account record that pairs a BigID with shop identifiers and a key, and adds a selection
 * flag that notifies bindings.
 */
using Prism.Mvvm;

namespace AlriVan.JaldeVio.WPF.Models.ShopBoss;
public class AccountDetailBindableBase : BindableBase
{
    private bool _isSelected = false;
    public bool IsSelected
    {
        get { return _isSelected; }
        set { SetProperty(ref _isSelected, value); }
    }

    /// <summary>
    /// Plain auto-properties raise no change notification, unlike IsSelected.
    /// </summary>
    public string BigID { get; set; }
    public string ShopBossShopID { get; set; }
    public string ShopBossKey { get; set; }
}
