using System;
using Prism.Mvvm;

namespace JaldeVio.Models
{
    /// <summary>
    /// A created mailbox from RSPEmailCreated that the user can select in a grid.
    /// </summary>
    public class BindableRspEmailCreated : BindableBase
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string RSPEmail { get; set; }
        public bool IsEmailCreated { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
