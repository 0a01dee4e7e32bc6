/*
 * Keeps the transactions header lined up with the scrolling content. The header stack gets a top
 * margin equal to the balance grid height plus row spacing. It then moves up with the scroll view
 * until that distance is reached, and after that it stays at one fixed offset.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class StudentDetailPage : BaseContentPage
    {
        /// <summary>
        /// This stays 0 until a size event fires, so any scroll position of 0 or more before then
        /// takes the fixed-offset branch.
        /// </summary>
        public double InitialHeight = 0.0;
        public double RowSpacingHeight = 30;

        public StudentDetailPage()
        {
            InitializeComponent();

            TransactionsScrollView.PropertyChanged += OnTransactionsScrollViewPropertyChanged;
            MainGrid.SizeChanged += OnInfoGridSizeChanged;
            AutoPayMessage.SizeChanged += OnInfoGridSizeChanged;
        }

        private void OnTransactionsScrollViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(ScrollView.ScrollYProperty.PropertyName))
            {
                var scrollView = (ScrollView)sender;
                double currentScrollPosition = scrollView.ScrollY;

                // With a 100-high balance grid, InitialHeight is 130: ScrollY 50 gives
                // TranslationY -50, and ScrollY 200 gives the fixed -150.
                if (currentScrollPosition < InitialHeight)
                {
                    TransactionHeaderStack.TranslationY = -currentScrollPosition; //To move the stacklayout in the same pace as the Scrollview
                }
                else
                {
                    TransactionHeaderStack.TranslationY = -(StudentBalanceGrid.Height + RowSpacingHeight + 20); // -20 to remove the padding that Scrollview has
                }
            }
        }


        private void OnInfoGridSizeChanged(object sender, EventArgs e)
        {
            InitialHeight = StudentBalanceGrid.Height + RowSpacingHeight;
            TransactionHeaderStack.Margin = new Thickness(0, InitialHeight, 0, 0);
        }
    }
}
