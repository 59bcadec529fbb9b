/*
 * Builds a list row that shows a bound Name above a centred horizontal pair of coloured boxes, one
 * labelled Buyer and one labelled Seller. The constructor calls CreateCell once and uses the
 * result as the cell's View, so every row gets its own control tree. Text comes from the row
 * item's Name, BuyerAmount and SellerAmount properties through string-path bindings, which are
 * resolved against the cell's BindingContext. The two TCEntry inputs carry no binding.
 */
namespace FenriRo.Cells
{
    using Xamarin.Forms;
    public class HudListViewCell : ViewCell
    {
        public HudListViewCell()
        {
            View = CreateCell();
        }

        /// <summary>
        /// Builds from the inside out. Each inner layout is filled first, then the buyer and seller
        /// boxes go into the horizontal row, and finally the name block and that row go into the
        /// outer stack, which is returned.
        /// </summary>
        public StackLayout CreateCell()
        {
            StackLayout stack = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 1,
                Padding = new Thickness(10, 10, 10, 10)
            };
            StackLayout nameLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Label nameLabel = new Label
            {
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The path is only resolved once the cell receives a BindingContext, so until then the
            // label has no text.
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLayout.Children.Add(nameLabel);
            StackLayout secondLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The buyer box is centred vertically, while the seller box fills with a 100-unit
            // height request, so the two boxes can end up with different heights.
            StackLayout buyerLayout = new StackLayout
            {
                BackgroundColor = UIConstants.PrimaryColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0.1,
                Padding = new Thickness(10, 10, 10, 10)
            };
            Label buyerLabel = new Label
            {
                Text = "Buyer",
                TextColor = Color.White,
                BackgroundColor = UIConstants.PrimaryColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Label buyerAmount = new Label
            {
                TextColor = Color.White,
                BackgroundColor = UIConstants.PrimaryColor,
                HorizontalTextAlignment = TextAlignment.Center
            };
            buyerAmount.SetBinding(Label.TextProperty, "BuyerAmount");
            // The entry has no binding, so text typed here is not written to the row item by this
            // cell.
            TCEntry entryBuyerAmount = new TCEntry();
            buyerLayout.Children.Add(buyerLabel);
            buyerLayout.Children.Add(buyerAmount);
            buyerLayout.Children.Add(entryBuyerAmount);
            StackLayout sellerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = UIConstants.PrimaryColor,
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 0.1,
                HeightRequest=100
            };
            Label sellerLabel = new Label
            {
                Text = "Seller",
                TextColor = Color.White,
                BackgroundColor = UIConstants.PrimaryColor
            };
            Label sellerAmount = new Label
            {
                TextColor = Color.White,
                BackgroundColor = UIConstants.PrimaryColor
            };
            sellerAmount.SetBinding(Label.TextProperty, "SellerAmount");
            TCEntry entrySellerAmount = new TCEntry();
            sellerLayout.Children.Add(sellerLabel);
            sellerLayout.Children.Add(sellerAmount);
            sellerLayout.Children.Add(entrySellerAmount);
            secondLayout.Children.Add(buyerLayout);
            secondLayout.Children.Add(sellerLayout);
            stack.Children.Add(nameLayout);
            stack.Children.Add(secondLayout);
            return stack;
        }
    }
}
