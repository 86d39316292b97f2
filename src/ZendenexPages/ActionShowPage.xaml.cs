/*
 * Builds a form from the service's reply for an action item and submits it through the reply's own
 * action buttons. LoadState fills three parallel lists (fields, inputs and hints) index for index
 * and lays them out as grid rows, with the buttons in the last row. Submit_Click relies on that
 * alignment to read each input back, and it checks every field for emptiness and against its
 * pattern. It appends all values to a copy of the clicked button's action and sends only a fully
 * valid form. The result's ReturnCode is then shown, and its first suggested action, if any, is
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using SyviDex.Common;
using SyviDex.DataModel;

namespace SyviDex.ZendenexPages
{
    /// <summary>
    /// 表单页：服务给出的表单，提交后显示结果。
    /// ApiFormItem.TYPE："select" 在 SItems 中选择（显示 Text，提交 Value），"password" 密码框，
    /// "textarea" 多行文本框，其余为单行文本框。
    /// </summary>
    public sealed partial class ActionShowPage : LayoutAwarePage
    {
        /// <summary>
        /// Replaced by form.Items; when Items is null it stays empty, so the layout and submit
        /// loops run zero times.
        /// </summary>
        private List<ApiFormItem> fields = new List<ApiFormItem>();
        /// <summary>
        /// inputs[i] and hints[i] always belong to fields[i]; they are filled only in LoadState, in
        /// the same loop.
        /// </summary>
        private readonly List<FrameworkElement> inputs = new List<FrameworkElement>();
        private readonly List<TextBlock> hints = new List<TextBlock>();

        public ActionShowPage()
        {
            this.InitializeComponent();
        }

        protected override async void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // The cast throws if the page is opened with anything but an ActionItem.
            ActionItem actionItem = (ActionItem)navigationParameter;
            pageTitle.Text = actionItem.ActionName ?? "";
            ZendenexDataSource source = new ZendenexDataSource();
            ApiFormShow form = await source.ApiActionShow(actionItem);
            progressBar.Visibility = Visibility.Collapsed;
            if (form == null || !source.IsOK)
            {
                ShowMessage(source.ReturnCode);
                return;
            }
            // The form's Title replaces the action name only when the reply has one.
            pageTitle.Text = form.Title ?? pageTitle.Text;
            fields = form.Items ?? fields;
            // 每个字段一行：说明、输入框、校验提示；最后一行是按钮
            Grid grid = ControlHelp.CreateGrid(fields.Count + 1, 3);
            for (int i = 0; i < fields.Count; i++)
            {
                inputs.Add(CreateInput(fields[i]));
                // The red hint stays empty until a submit fails validation for this field.
                hints.Add(new TextBlock { Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0) });
                AddToGrid(grid, new TextBlock { Text = fields[i].Description ?? "", FontSize = 16, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 20, 0) }, i, 0);
                AddToGrid(grid, inputs[i], i, 1);
                AddToGrid(grid, hints[i], i, 2);
            }
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 20, 0, 0) };
            foreach (ActionItem action in form.ActionItems ?? new List<ActionItem>())
            {
                // The Tag carries the button's ActionItem to Submit_Click.
                Button button = new Button { Content = action.ActionName, Tag = action, Margin = new Thickness(0, 0, 10, 0) };
                button.Click += Submit_Click;
                buttons.Children.Add(button);
            }
            // Column 1 places the buttons under the input boxes.
            AddToGrid(grid, buttons, fields.Count, 1);
            formPanel.Children.Add(grid);
        }

        private static void AddToGrid(Grid grid, FrameworkElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        private static FrameworkElement CreateInput(ApiFormItem field)
        {
            switch (field.TYPE)
            {
                case "select":
                    ComboBox combo = new ComboBox { ItemsSource = field.SItems, DisplayMemberPath = "Text", PlaceholderText = field.Hint ?? "", Width = 400 };
                    // The default is the first SItem whose Value equals DefaultValue; with no
                    // match nothing is selected, so the placeholder shows.
                    combo.SelectedItem = field.SItems == null ? null : field.SItems.FirstOrDefault(s => s.Value == field.DefaultValue);
                    return combo;
                case "password":
                    return new PasswordBox { Password = field.DefaultValue ?? "", PlaceholderText = field.Hint ?? "", Width = 400 };
                default:
                    TextBox text = new TextBox { Text = field.DefaultValue ?? "", PlaceholderText = field.Hint ?? "", Width = 400, Margin = new Thickness(0, 5, 0, 5) };
                    // A limit of 0 or less leaves the TextBox's own MaxLength in place.
                    if (field.TextMaxlength > 0)
                    {
                        text.MaxLength = field.TextMaxlength;
                    }
                    if (field.TYPE == "textarea")
                    {
                        text.AcceptsReturn = true;
                        text.TextWrapping = TextWrapping.Wrap;
                        text.Height = 120;
                    }
                    return text;
            }
        }

        /// <summary>
        /// Reads back each control that CreateInput made; an unselected combo box gives "", and
        /// anything that is not a combo or password box is taken to be a TextBox.
        /// </summary>
        private static string ValueOf(FrameworkElement input)
        {
            if (input is ComboBox)
            {
                SItem selected = ((ComboBox)input).SelectedItem as SItem;
                return selected == null ? "" : selected.Value ?? "";
            }
            if (input is PasswordBox)
            {
                return ((PasswordBox)input).Password;
            }
            return ((TextBox)input).Text;
        }

        /// <summary>
        /// 校验各字段，把字段值追加到行动项副本的 ActionParam 后提交
        /// </summary>
        private async void Submit_Click(object sender, RoutedEventArgs e)
        {
            ActionItem action = ((ActionItem)((Button)sender).Tag).Copy();
            bool valid = true;
            for (int i = 0; i < fields.Count; i++)
            {
                string value = ValueOf(inputs[i]);
                hints[i].Text = "";
                // Empty values are rejected only when the field forbids them; the pattern is
                // checked only on non-empty values when TextReg is set.
                if (value == "" && !fields[i].TextAllowEmpty)
                {
                    hints[i].Text = "不能为空";
                }
                else if (value != "" && !string.IsNullOrEmpty(fields[i].TextReg) && !Regex.IsMatch(value, fields[i].TextReg))
                {
                    hints[i].Text = fields[i].TextRegHint ?? "格式不正确";
                }
                // The loop goes on after an invalid field, so every hint is updated in a single
                // pass.
                valid = valid && hints[i].Text == "";
                // Example: ID "name" with value "a&b" appends "&name=a%26b".
                action.ActionParam += "&" + fields[i].ID + "=" + Uri.EscapeDataString(value);
            }
            if (!valid)
            {
                return;
            }
            ZendenexDataSource source = new ZendenexDataSource();
            StatusInfo status = await source.ApiActionResult(action);
            // A null status shows the source's ReturnCode, e.g. a network failure text; otherwise
            // the reply's ReturnCode is shown whatever its Status value. The dialog is not
            // awaited, so the navigation below starts while it is open.
            ShowMessage(status == null ? source.ReturnCode : status.ReturnCode);
            if (status != null && status.SuggestActionItems != null && status.SuggestActionItems.Count > 0)
            {
                // Only the first suggested action is followed.
                RouteItem(status.SuggestActionItems[0]);
            }
        }
    }
}
