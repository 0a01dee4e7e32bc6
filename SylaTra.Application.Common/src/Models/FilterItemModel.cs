/*
 * Bindable model for one filter option whose appearance follows its selection state. Setting
 * Selected switches the font attributes to bold or none and changes the text colour, and on iOS
 * the font family too. It then raises change notifications for each of those and for Selected
 * itself.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
namespace SylaTra.Application.Common.Models
{
    public class FilterItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// FilterID and FilterName are plain properties and raise no change notification.
        /// </summary>
        public string FilterID { get; set; }

        public string FilterName { get; set; }

        string _fontFamily;
        public string FontFamily
        {
            get { return _fontFamily; }
            set
            {
                _fontFamily = value;
                this.NotifyPropertyChanged();
            }
        }

        FontAttributes _fontAttributes;
        public FontAttributes FontAttributes
        {
            get { return _fontAttributes; }
            set
            {
                _fontAttributes = value;
                this.NotifyPropertyChanged();
            }
        }

        Color _textColor;
        public Color TextColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value; this.NotifyPropertyChanged();
            }
        }

        private ICommand _selectedChangedCommand;

        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Each styling property is set through its own setter, so its notification fires
                // before the one for Selected at the end.
                this.FontAttributes = this._selected == true ? FontAttributes.Bold : FontAttributes.None;
                this.TextColor = this._selected == true ? Color.FromRgb(69, 156, 214) : Color.FromRgb(74, 74, 74);
                // On other platforms FontFamily is never assigned here, so it keeps any earlier
                // value.
                if (Device.RuntimePlatform == "iOS")
                {
                    if (_selected)
                    {
                        FontFamily = "Roboto-Bold";
                    }
                    else
                    {
                        FontFamily = "Roboto-Regular";
                    }

                }


                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, and nothing happens when no
        /// handler is attached.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
