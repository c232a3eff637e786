using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml;
using Evritra.TELREVEX.Core.Logging;

namespace ObviTro.SimpleTapAddOns
{
    /// <summary>
    /// The search screen: asks SylaRix.SiteUrl + "/search?q=..&amp;page=N" for an XML reply
    /// (&lt;results&gt;&lt;pages/&gt;&lt;product&gt;name, url, image, price, sellers, localoffers, stars, reviews,
    /// discount&lt;/product&gt;...&lt;/results&gt;), lists the products in SearchCellView cells and pages on
    /// with a SearchCellNextView.
    /// </summary>
    public partial class SylaRix_UI : UserControl
    {
        private const string SearchPath = "/search?q={0}&page={1}";

        private static readonly Dictionary<string, object> SearchTemplate =
            Node(GeneralParser.PARSE_ROOT_TAG, GeneralParser.PARSE_DICT_TAG,
                Node("results", GeneralParser.PARSE_DICT_TAG,
                    Node("pages", GeneralParser.PARSE_INT_TAG),
                    Node("product", GeneralParser.PARSE_DICT_TAG,
                        Node("name", GeneralParser.PARSE_STRING_TAG), Node("url", GeneralParser.PARSE_STRING_TAG),
                        Node("image", GeneralParser.PARSE_STRING_TAG), Node("price", GeneralParser.PARSE_STRING_TAG),
                        Node("sellers", GeneralParser.PARSE_INT_TAG), Node("localoffers", GeneralParser.PARSE_STRING_TAG),
                        Node("stars", GeneralParser.PARSE_STRING_TAG), Node("reviews", GeneralParser.PARSE_INT_TAG),
                        Node("discount", GeneralParser.PARSE_STRING_TAG))));

        private readonly List<Dictionary<string, object>> m_Products = new List<Dictionary<string, object>>();
        private string m_Query;
        private int m_Page;

        public SylaRix_UI()
        {
            InitializeComponent();
        }

        private static Dictionary<string, object> Node(string name, string type, params Dictionary<string, object>[] children)
        {
            Dictionary<string, object> node = new Dictionary<string, object>();
            node[GeneralParser.PARSE_NAME_TAG] = name;
            node[GeneralParser.PARSE_TYPE_TAG] = type;
            foreach (Dictionary<string, object> child in children)
            {
                node[(string)child[GeneralParser.PARSE_NAME_TAG]] = child;
            }
            return node;
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            m_Query = searchBox.Text.Trim();
            if (m_Query.Length == 0)
                return;
            m_Products.Clear();
            resultsPanel.Children.Clear();
            Search(1);
        }

        /// <summary>Opens the product page of the cell pressed.</summary>
        public void SearchCellViewButton_Click(object sender, MouseButtonEventArgs e, int index)
        {
            string url = GeneralParser.GetDataString(m_Products[index], "url");
            try
            {
                if (url.Length > 0)
                    Process.Start(url);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unable to open " + url, "SearchCellViewButton_Click", ex);
            }
        }

        /// <summary>Replaces the "next" cell with the following page of results.</summary>
        public void SearchCellViewNextButton_Click(object sender, MouseButtonEventArgs e)
        {
            resultsPanel.Children.Remove((UIElement)sender);
            Search(m_Page + 1);
        }

        private async void Search(int page)
        {
            statusText.Text = "Searching...";
            searchButton.IsEnabled = false;
            Dictionary<string, object> reply = null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    string xml = await client.DownloadStringTaskAsync(SylaRix.SiteUrl + string.Format(SearchPath, Uri.EscapeDataString(m_Query), page));
                    reply = new GeneralParser().ParseXML(XmlReader.Create(new StringReader(xml)), SearchTemplate);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Search failed", "Search", ex);
            }
            searchButton.IsEnabled = true;

            Dictionary<string, object> results = GeneralParser.GetElement(reply, "results");
            if (results == null)
            {
                statusText.Text = "The search failed. Please try again later.";
                return;
            }
            m_Page = page;

            // One product stays a dictionary; repeated ones come as an array.
            List<object> products = GeneralParser.GetDataArray(results, "product");
            if (products == null && GeneralParser.GetElement(results, "product") != null)
                products = new List<object> { results["product"] };
            foreach (Dictionary<string, object> product in products ?? new List<object>())
            {
                resultsPanel.Children.Add(CreateCell(product));
            }
            statusText.Text = m_Products.Count == 0 ? "No products found." : m_Products.Count + " products";

            int pages;
            if (int.TryParse(GeneralParser.GetDataString(results, "pages"), out pages) && page < pages)
            {
                SearchCellNextView next = new SearchCellNextView(this);
                next.label1.Content = "More results";
                resultsPanel.Children.Add(next);
            }
        }

        private SearchCellView CreateCell(Dictionary<string, object> product)
        {
            SearchCellView cell = new SearchCellView(this);
            cell.Tag = m_Products.Count;
            m_Products.Add(product);

            cell.productName.Text = GeneralParser.GetDataString(product, "name");
            cell.productPrice.Content = GeneralParser.GetDataString(product, "price");
            string sellers = GeneralParser.GetDataString(product, "sellers");
            cell.productNumSellers.Content = sellers.Length > 0 ? "from " + sellers.Trim() + " sellers" : "";
            cell.productLocalOffers.Content = GeneralParser.GetDataString(product, "localoffers");
            string reviews = GeneralParser.GetDataString(product, "reviews");
            cell.productNumReviews.Content = reviews.Length > 0 ? "(" + reviews.Trim() + " reviews)" : "";
            string discount = GeneralParser.GetDataString(product, "discount");
            cell.label1.Content = "Save";
            cell.productDiscount.Content = discount;
            cell.productDiscountGroup.Visibility = discount.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
            cell.productImage.Source = LoadImage(GeneralParser.GetDataString(product, "image"));
            cell.productReviewStars.Source = LoadImage(GeneralParser.GetDataString(product, "stars"));
            return cell;
        }

        private static BitmapImage LoadImage(string url)
        {
            Uri uri;
            return Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri) ? new BitmapImage(uri) : null;
        }
    }
}
