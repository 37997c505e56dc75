// Stand-in for the ModernUI WPF library (FirstFloor.ModernUI), which the package registry here does
// not serve: the members RENVEVAN uses, with the plainest visuals (Themes/Generic.xaml).
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FirstFloor.ModernUI.Windows.Navigation;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]

namespace FirstFloor.ModernUI.Windows.Navigation
{
    /// <summary>Loads the compiled page at a URI; shared by ModernWindow and ModernTab.</summary>
    public static class ContentLoader
    {
        public static object LoadContent(Uri uri)
        {
            return uri == null ? null : Application.LoadComponent(uri);
        }
    }
}

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class Link
    {
        public string DisplayName { get; set; }
        public Uri Source { get; set; }
    }

    public class LinkGroup
    {
        public string DisplayName { get; set; }
        public Collection<Link> Links { get; } = new Collection<Link>();
    }

    /// <summary>A window whose menu of links shows the page of the chosen link.</summary>
    public class ModernWindow : Window
    {
        /// <summary>
        /// Choosing a source here replaces the window's whole Content with the loaded page, unlike
        /// ModernUI, where the page appears in a frame inside the window and the menu and title
        /// remain.
        /// </summary>
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSource", typeof(Uri), typeof(ModernWindow),
            new PropertyMetadata(null, (d, e) => ((ModernWindow)d).Content = ContentLoader.LoadContent((Uri)e.NewValue)));

        static ModernWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernWindow), new FrameworkPropertyMetadata(typeof(ModernWindow)));
        }

        public Uri ContentSource
        {
            get { return (Uri)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }

        public Collection<LinkGroup> MenuLinkGroups { get; } = new Collection<LinkGroup>();

        /// <summary>
        /// The menu is built once, when the template is applied, so groups or links added later
        /// never appear, unlike ModernUI, whose menu follows changes to its link collections.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Menu menu = GetTemplateChild("PART_Menu") as Menu;
            if (menu == null) return;
            menu.Visibility = MenuLinkGroups.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            foreach (LinkGroup group in MenuLinkGroups)
            {
                MenuItem groupItem = new MenuItem { Header = group.DisplayName };
                foreach (Link link in group.Links)
                {
                    MenuItem linkItem = new MenuItem { Header = link.DisplayName };
                    Uri source = link.Source;
                    linkItem.Click += (s, e) => ContentSource = source;
                    groupItem.Items.Add(linkItem);
                }
                menu.Items.Add(groupItem);
            }
        }
    }

    /// <summary>A dialog with a row of buttons below its content.</summary>
    public class ModernDialog : ModernWindow
    {
        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register("Buttons", typeof(IEnumerable<Button>), typeof(ModernDialog));

        private MessageBoxResult result = MessageBoxResult.None;

        static ModernDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernDialog), new FrameworkPropertyMetadata(typeof(ModernDialog)));
        }

        private readonly Button yesButton, noButton, cancelButton;

        public ModernDialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            OkButton = CreateButton("OK", MessageBoxResult.OK, true);
            yesButton = CreateButton("Yes", MessageBoxResult.Yes, true);
            noButton = CreateButton("No", MessageBoxResult.No, false);
            cancelButton = CreateButton("Cancel", MessageBoxResult.Cancel, false);
            cancelButton.IsCancel = true;
            Buttons = new Button[] { OkButton };
        }

        public Button OkButton { get; private set; }

        public IEnumerable<Button> Buttons
        {
            get { return (IEnumerable<Button>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        private Button CreateButton(string content, MessageBoxResult buttonResult, bool isDefault)
        {
            Button button = new Button { Content = content, IsDefault = isDefault, MinWidth = 80, Margin = new Thickness(4, 8, 0, 0) };
            button.Click += (s, e) => { result = buttonResult; DialogResult = buttonResult == MessageBoxResult.OK || buttonResult == MessageBoxResult.Yes; };
            return button;
        }

        /// <summary>Shows text in a dialog and returns the result of the button pressed.</summary>
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button, Window owner = null)
        {
            ModernDialog dialog = new ModernDialog
            {
                Title = title,
                Content = new BBCodeBlock { BBCode = text, Margin = new Thickness(0, 0, 0, 8) },
                MinWidth = 240,
                MaxWidth = 640
            };
            if (owner != null || Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                dialog.Owner = owner ?? Application.Current.MainWindow;
            switch (button)
            {
                case MessageBoxButton.OKCancel: dialog.Buttons = new Button[] { dialog.OkButton, dialog.cancelButton }; break;
                case MessageBoxButton.YesNo: dialog.Buttons = new Button[] { dialog.yesButton, dialog.noButton }; break;
                case MessageBoxButton.YesNoCancel: dialog.Buttons = new Button[] { dialog.yesButton, dialog.noButton, dialog.cancelButton }; break;
                default: dialog.Buttons = new Button[] { dialog.OkButton }; break;
            }
            dialog.ShowDialog();
            return dialog.result;
        }
    }

    /// <summary>Links shown as tabs above the page of the selected one.</summary>
    public class ModernTab : ContentControl
    {
        public static readonly DependencyProperty SelectedSourceProperty = DependencyProperty.Register("SelectedSource", typeof(Uri), typeof(ModernTab),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ModernTab)d).Content = ContentLoader.LoadContent((Uri)e.NewValue)));

        static ModernTab()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernTab), new FrameworkPropertyMetadata(typeof(ModernTab)));
        }

        public ObservableCollection<Link> Links { get; } = new ObservableCollection<Link>();

        public Uri SelectedSource
        {
            get { return (Uri)GetValue(SelectedSourceProperty); }
            set { SetValue(SelectedSourceProperty, value); }
        }
    }

    /// <summary>Shows its BBCode as plain text.</summary>
    public class BBCodeBlock : TextBlock
    {
        public BBCodeBlock()
        {
            TextWrapping = TextWrapping.Wrap;
        }

        public string BBCode
        {
            // Text is shown as given, with any tags left in, unlike ModernUI, which turns BBCode
            // such as bold, italic and links into formatted text.
            get { return Text; }
            set { Text = value; }
        }
    }
}
