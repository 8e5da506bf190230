/*
 * Shows the product list in two ways. A plain table is filled by a MediatR query, and a Syncfusion
 * grid fetches its own pages from a web API through a data manager. A modal dialog holds a data
 * form bound to one shared view model. A valid submit sends a create command through the same
 * sender; on success the dialog closes, the grid refreshes and the table query runs again. Two
 * buttons add a fixed Name predicate to the grid's query object, or replace that object and clear
 * the grid's filters. Event handlers reach the grid through a reference that is captured while the
 * grid renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using MediatR;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DataForm;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Components;
using static SolsaLio.WebApp.BlazorUserInterface.Features.Products.GetProducts;
using SolsaLio.WebApp.BlazorUserInterface.Localization;
using ProductsQuery = SolsaLio.WebApp.BlazorUserInterface.Features.Products.GetProducts.Query;
using GridProductModel = SolsaLio.WebApp.BlazorUserInterface.Features.Products.GetProductsGrid.ApiResponse;
using ProductViewModel = SolsaLio.WebApp.BlazorUserInterface.Features.Products.CreateProduct.ViewModel;
using CreateProductCommand = SolsaLio.WebApp.BlazorUserInterface.Features.Products.CreateProduct.Command;



namespace SolsaLio.WebApp.BlazorUserInterface.Pages;


/// <summary>
/// The authorization check runs before the component renders, so a user who fails it never triggers
/// the product query in OnInitializedAsync.
/// </summary>
[Authorize]
[Route("/products")]
public class Products : ComponentBase
{
    [Inject]
    IConfiguration Configuration{ get; set; } = null!;

    [Inject]
    IHttpClientFactory HttpClientFactory { get; set; } = null!;

    [Inject]
    IStringLocalizer<SharedResource> SharedResource{ get; set; } = null!;

    /// <summary>
    /// Feeds only the HTML table. While it is null, BuildRenderTree shows the loading heading
    /// instead of the table.
    /// </summary>
    IReadOnlyList<ApiResponse>? ProductList;

    [Inject]
    ISender Sender { get; set; } = null!;

    /// <summary>
    /// Also called again by HandleFormSubmit after a create, so it must stay safe to run more than
    /// once.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
         var response = await Sender.Send(new ProductsQuery());
         // On failure ProductList keeps its previous value. On the first load that value is null,
         // so the page keeps the loading heading.
         if(response.IsSuccess)
            ProductList = response.Value;  
    }
    

    /// <summary>
    /// Passed to the dialog's Visible parameter on each render. Handlers flip it, and the re-render
    /// that follows an event callback shows or hides the dialog.
    /// </summary>
    bool IsCreateDialogVisible{ get; set; } = false;

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree. It is null until the grid has rendered
    /// once, and the handlers that use it run only from clicks on the rendered page.
    /// </summary>
    SfGrid<GridProductModel> Grid{ get; set; } = null!;

    /// <summary>
    /// One instance serves every opening of the dialog. Values entered for a created product stay
    /// in the form the next time it opens.
    /// </summary>
    ProductViewModel ViewModel = new();

    /// <summary>
    /// The same object is handed to the grid's Query parameter, so predicates added here travel
    /// with the grid's next data request.
    /// </summary>
    Syncfusion.Blazor.Data.Query QueryData = new();

    private void CreateProductDialogClickHandler()
    {
        IsCreateDialogVisible = true;
    }

    private void CancelCreateProductDialogClickHandler()
    {
        IsCreateDialogVisible = false;
    }

    /// <summary>
    /// Wired to OnValidSubmit, so data annotation validation has already passed by the time this
    /// runs.
    /// </summary>
    private async Task HandleFormSubmit(EditContext editContext)
    {
        bool isFormValid = editContext.Validate();
        Console.WriteLine($"The form is valid: {isFormValid} {ViewModel.Name}");

        // The null-forgiving operator on Name relies on the form's validation having rejected a
        // missing name.
        var result = await Sender.Send(new CreateProductCommand(ViewModel.Name!, ViewModel.Count, ViewModel.Price));
        // On failure nothing changes: the dialog stays open and the entered values remain.
        if (result.IsSuccess)
        {
            IsCreateDialogVisible = false;
            // The grid reads from the API and the table reads from the query, so each needs its
            // own reload to show the new product.
            await Grid.Refresh();
            // Loads the product table again, as on the first render.
            await OnInitializedAsync();
        }
    }
    /// <summary>
    /// Bound to the form's OnUpdate callback and does nothing with the update.
    /// </summary>
    private void FormUpdate(FormUpdateEventArgs args)
    {
    }

    /// <summary>
    /// Each click calls Where again on the same QueryData, then refreshes the grid so it sends a
    /// request carrying the predicate.
    /// </summary>
    private async Task AddFilterClickHandler()
    {
        QueryData.Where("Name","equal","Iphone 11",false,false);
        await Grid.Refresh();
    }

    private async Task ClearFilterClickHandler()
    {
        // Drops Add Filter's predicates with a new QueryData, which the grid is handed at the render
        // that follows the first await. Clears the filters set through the grid's filter UI, then
        // reloads the data with the new query.
        QueryData = new();
        await Grid.ClearFilteringAsync();
        await Grid.Refresh();
    }

    /// <summary>
    /// The integers are render sequence numbers. The renderer compares them between renders to
    /// match frames, so each call site must keep the same number from render to render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Products")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");
        builder.AddMarkupContent(4, "<h1>Products</h1>\r\n\r\n\r\n");

        builder.OpenComponent<SfButton>(5);
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateProductDialogClickHandler));
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(button => button.AddContent(8, "Create Product")));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n");

        builder.OpenComponent<SfButton>(10);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddFilterClickHandler));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(button => button.AddContent(13, "Add Filter")));
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\r\n");

        builder.OpenComponent<SfButton>(15);
        builder.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilterClickHandler));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(button => button.AddContent(18, "Clear Filter")));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n<hr>\r\n");

        builder.OpenComponent<SfGrid<GridProductModel>>(20);
        // Passes the current QueryData reference. After ClearFilterClickHandler swaps the object,
        // the next render hands the grid the new, empty one.
        builder.AddComponentParameter(21, "Query", QueryData);
        builder.AddComponentParameter(22, "AllowPaging", true);
        builder.AddComponentParameter(23, "AllowFiltering", true);
        builder.AddComponentParameter(24, "AllowSorting", true);
        builder.AddComponentParameter(25, "AllowGrouping", true);
        // Adds the grid's built-in search box to its toolbar.
        builder.AddComponentParameter(26, "Toolbar", new List<string> { "Search" });
        builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildGridContent);
        // Runs after the grid instance exists and stores it in Grid, so the button handlers and
        // HandleFormSubmit can call Refresh and ClearFilteringAsync on it.
        builder.AddComponentReferenceCapture(78, reference => Grid = (SfGrid<GridProductModel>)reference);
        builder.CloseComponent();
        builder.AddMarkupContent(79, "\r\n\r\n");

        builder.OpenComponent<SfDialog>(80);
        builder.AddComponentParameter(81, "Width", "500");
        builder.AddComponentParameter(82, "IsModal", true);
        builder.AddComponentParameter(83, "Visible", IsCreateDialogVisible);
        // Keeps IsCreateDialogVisible in step when the dialog changes its own visibility.
        // Otherwise the next render would push a stale Visible value back to it.
        builder.AddComponentParameter(84, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool visible) => IsCreateDialogVisible = visible));
        builder.AddAttribute(85, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.CloseComponent();

        // This check comes after the buttons, grid and dialog, so those still render while the
        // list is loading. The early return skips only the table.
        if (ProductList == null)
        {
            builder.AddMarkupContent(163, "<h3>Loading</h3>");
            return;
        }

        builder.OpenElement(164, "div");
        builder.OpenElement(165, "table");
        builder.AddAttribute(166, "class", "table");
        builder.AddMarkupContent(167, "<tr><th>Id</th>\r\n                <th>Name</th>\r\n                <th>Count</th>\r\n                <th>Price</th>\r\n                <th>Date</th>\r\n                <th>Is Active</th></tr>");
        // Writes one row per product, with cells in the same order as the header row. Each cell's
        // value is rendered as text by AddContent.
        foreach (var product in ProductList)
        {
            builder.OpenElement(168, "tr");
            builder.OpenElement(169, "td");
            builder.AddContent(170, product.Id);
            builder.CloseElement();
            builder.OpenElement(172, "td");
            builder.AddContent(173, product.Name);
            builder.CloseElement();
            builder.OpenElement(175, "td");
            builder.AddContent(176, product.Count);
            builder.CloseElement();
            builder.OpenElement(178, "td");
            builder.AddContent(179, product.Price);
            builder.CloseElement();
            builder.OpenElement(181, "td");
            builder.AddContent(182, product.ManufacturedDate);
            builder.CloseElement();
            builder.OpenElement(184, "td");
            builder.AddContent(185, product.IsActive);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Fills the grid's child content: paging and filter settings, the remote data source, and the
    /// column set.
    /// </summary>
    private void BuildGridContent(RenderTreeBuilder grid)
    {
        grid.OpenComponent<GridPageSettings>(28);
        grid.AddComponentParameter(29, "PageSize", 10);
        // The grid starts at ten rows per page, and the user can switch among the listed page
        // sizes.
        grid.AddComponentParameter(30, "PageSizes", new List<int> { 10, 50, 100, 500 });
        grid.CloseComponent();

        grid.OpenComponent<GridFilterSettings>(32);
        grid.AddComponentParameter(33, "Type", FilterType.Menu);
        // Filtering uses a per-column menu. OnEnter applies filter bar input only when Enter is
        // pressed, not on each keystroke.
        grid.AddComponentParameter(34, "Mode", FilterBarMode.OnEnter);
        grid.AddComponentParameter(35, "ShowFilterBarStatus", true);
        grid.CloseComponent();

        grid.OpenComponent<SfDataManager>(37);
        // If "Apis:VelmelixApi" is missing, GetValue returns null, and concatenating null gives
        // just "/api/products/list". The request then goes to a relative path.
        grid.AddComponentParameter(38, "Url", Configuration.GetValue<string>("Apis:VelmelixApi") + "/api/products/list");
        // With UrlAdaptor, the grid posts its paging, sorting, filtering and search state to the
        // URL. It expects the server to apply them and return the page together with the total
        // count.
        grid.AddComponentParameter(39, "Adaptor", Adaptors.UrlAdaptor);
        // Uses the named "api" client from the factory, so any handlers and defaults registered
        // under that name apply to the grid's requests. A new client is created each time this
        // content renders.
        grid.AddComponentParameter(40, "HttpClientInstance", HttpClientFactory.CreateClient("api"));
        grid.CloseComponent();

        grid.OpenComponent<GridColumns>(42);
        grid.AddAttribute(43, "ChildContent", (RenderFragment)BuildGridColumns);
        grid.CloseComponent();
    }

    /// <summary>
    /// Each Field must match a property name on the grid model. Paging, sorting and filtering refer
    /// to columns by these names.
    /// </summary>
    private void BuildGridColumns(RenderTreeBuilder columns)
    {
        columns.OpenComponent<GridColumn>(44);
        columns.AddComponentParameter(45, "Field", "Name");
        columns.AddComponentParameter(46, "HeaderText", "Name");
        columns.AddComponentParameter(47, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
        columns.AddComponentParameter(48, "Width", "90");
        // Swaps the Name column's default filter editor for a text box built by BuildNameFilter,
        // which receives the template context as an object.
        columns.AddAttribute(49, "FilterTemplate", (RenderFragment<object>)(context => filter => BuildNameFilter(filter, context)));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(57);
        columns.AddComponentParameter(58, "Field", "Count");
        columns.AddComponentParameter(59, "HeaderText", "Count");
        columns.AddComponentParameter(60, "Width", "120");
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(62);
        columns.AddComponentParameter(63, "Field", "Price");
        columns.AddComponentParameter(64, "HeaderText", "Price");
        // C2 formats the value as currency with two decimals in the current culture. For example,
        // 1234.5 shows as $1,234.50 under en-US.
        columns.AddComponentParameter(65, "Format", "C2");
        columns.AddComponentParameter(66, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Center);
        columns.AddComponentParameter(67, "Width", "90");
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(69);
        columns.AddComponentParameter(70, "Field", "IsActive");
        columns.AddComponentParameter(71, "HeaderText", "Active");
        columns.AddComponentParameter(72, "Width", "90");
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(74);
        columns.AddComponentParameter(75, "Field", "ManufacturedDate");
        columns.AddComponentParameter(76, "HeaderText", "Manufactured Date");
        columns.AddComponentParameter(77, "Width", "90");
        columns.CloseComponent();
    }

    /// <summary>
    /// The context is the filter's predicate model. If it is not a PredicateModel&lt;string&gt;,
    /// the as cast yields null and reading Value throws.
    /// </summary>
    private void BuildNameFilter(RenderTreeBuilder filter, object context)
    {
        var predicate = context as PredicateModel<string>;

        filter.OpenComponent<SfTextBox>(50);
        filter.AddComponentParameter(51, "TValue", "string");
        filter.AddComponentParameter(52, "ShowSpinButton", "false");
        filter.AddComponentParameter(53, "Value", predicate!.Value);
        // Two-way binding: typing writes straight into the predicate's Value, which the filter
        // menu uses when the filter is applied.
        filter.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => predicate.Value = value));
        filter.AddComponentParameter(55, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => predicate.Value));
        filter.CloseComponent();
    }

    /// <summary>
    /// Builds the dialog body. The create form goes in the content area, and the submit and cancel
    /// buttons sit outside the form in the dialog's button area.
    /// </summary>
    private void BuildDialogContent(RenderTreeBuilder dialog)
    {
        dialog.OpenComponent<DialogTemplates>(86);
        dialog.AddAttribute(87, "Header", (RenderFragment)(header => header.AddContent(88, " Create Product ")));
        dialog.AddAttribute(89, "Content", (RenderFragment)BuildCreateForm);
        dialog.CloseComponent();

        dialog.OpenComponent<DialogButtons>(149);
        dialog.AddAttribute(150, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<DialogButton>(151);
            // The form attribute points this button at the element whose ID is "MyForm". Being a
            // Submit button, it submits the data form even though it sits outside it.
            buttons.AddComponentParameter(152, "form", "MyForm");
            buttons.AddComponentParameter(153, "Type", Syncfusion.Blazor.Popups.ButtonType.Submit);
            buttons.AddComponentParameter(154, "Content", "Create");
            buttons.AddComponentParameter(155, "IsPrimary", true);
            buttons.CloseComponent();

            buttons.OpenComponent<DialogButton>(157);
            buttons.AddComponentParameter(158, "Content", "Cancel");
            // Closes the dialog without touching ViewModel, so entered values survive a cancel.
            buttons.AddComponentParameter(159, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelCreateProductDialogClickHandler));
            buttons.CloseComponent();
        }));
        dialog.CloseComponent();

        dialog.OpenComponent<DialogAnimationSettings>(161);
        dialog.AddComponentParameter(162, "Effect", DialogEffect.FadeZoom);
        dialog.CloseComponent();
    }

    private void BuildCreateForm(RenderTreeBuilder content)
    {
        content.OpenComponent<SfDataForm>(90);
        // This ID must stay in step with the "MyForm" value on the dialog's Create button, or that
        // button will not submit this form.
        content.AddComponentParameter(91, "ID", "MyForm");
        content.AddComponentParameter(92, "Model", ViewModel);
        content.AddComponentParameter(93, "LabelPosition", FormLabelPosition.Top);
        content.AddComponentParameter(94, "ValidationDisplayMode", FormValidationDisplay.Inline);
        // Runs only after validation succeeds, so HandleFormSubmit never sees a form that fails
        // its data annotations.
        content.AddComponentParameter(95, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleFormSubmit));
        content.AddComponentParameter(96, "OnUpdate", EventCallback.Factory.Create<FormUpdateEventArgs>(this, FormUpdate));
        content.AddAttribute(97, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<FormValidator>(98);
            form.AddAttribute(99, "ChildContent", (RenderFragment)(validator =>
            {
                // Validation rules come from data annotation attributes on the view model type,
                // and messages appear inline beside each item.
                validator.OpenComponent<DataAnnotationsValidator>(100);
                validator.CloseComponent();
            }));
            form.CloseComponent();

            form.OpenComponent<FormItems>(102);
            form.AddAttribute(103, "ChildContent", (RenderFragment)BuildFormItems);
            form.CloseComponent();

            form.OpenComponent<FormButtons>(147);
            form.CloseComponent();
        }));
        content.CloseComponent();
    }

    /// <summary>
    /// Each FormItem's Field names a ViewModel property. A custom template then replaces the
    /// default editor with a localized label and a typed input.
    /// </summary>
    private void BuildFormItems(RenderTreeBuilder items)
    {
        items.OpenComponent<FormItem>(104);
        items.AddComponentParameter(105, "Field", "Name");
        // The label shown comes from the template below, which looks up this same key in the
        // shared localizer.
        items.AddComponentParameter(106, "LabelText", "wc_name");
        items.AddAttribute(107, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Syncfusion.Blazor.DataForm.Template>(108);
            item.AddAttribute(109, "ChildContent", (RenderFragment)(template =>
            {
                template.OpenElement(110, "label");
                template.AddAttribute(111, "class", "e-form-label");
                template.AddContent(112, SharedResource["wc_name"].Value);
                template.CloseElement();

                template.OpenComponent<SfTextBox>(114);
                template.AddComponentParameter(115, "Value", ViewModel.Name);
                template.AddComponentParameter(116, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => ViewModel.Name = value));
                // The ValueExpression gives the form a field identifier for ViewModel.Name, so
                // validation messages for Name attach to this input.
                template.AddComponentParameter(117, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => ViewModel.Name));
                template.CloseComponent();
            }));
            item.CloseComponent();
        }));
        items.CloseComponent();

        items.OpenComponent<FormItem>(119);
        items.AddComponentParameter(120, "Field", "Count");
        items.AddAttribute(121, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Syncfusion.Blazor.DataForm.Template>(122);
            item.AddAttribute(123, "ChildContent", (RenderFragment)(template =>
            {
                template.OpenElement(124, "label");
                template.AddAttribute(125, "class", "e-form-label");
                template.AddContent(126, SharedResource["wc_count"].Value);
                template.CloseElement();

                // The int type parameter matches ViewModel.Count, so the bound value and the
                // value-changed callback both carry int.
                template.OpenComponent<SfNumericTextBox<int>>(128);
                template.AddComponentParameter(129, "Value", ViewModel.Count);
                template.AddComponentParameter(130, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => ViewModel.Count = value));
                template.AddComponentParameter(131, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => ViewModel.Count));
                template.CloseComponent();
            }));
            item.CloseComponent();
        }));
        items.CloseComponent();

        items.OpenComponent<FormItem>(133);
        items.AddComponentParameter(134, "Field", "Price");
        items.AddAttribute(135, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Syncfusion.Blazor.DataForm.Template>(136);
            item.AddAttribute(137, "ChildContent", (RenderFragment)(template =>
            {
                template.OpenElement(138, "label");
                template.AddAttribute(139, "class", "e-form-label");
                template.AddContent(140, SharedResource["wc_price"].Value);
                template.CloseElement();

                // Uses decimal to match ViewModel.Price, which is passed unchanged to the create
                // command on submit.
                template.OpenComponent<SfNumericTextBox<decimal>>(142);
                template.AddComponentParameter(143, "Value", ViewModel.Price);
                template.AddComponentParameter(144, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => ViewModel.Price = value));
                template.AddComponentParameter(145, "ValueExpression", (System.Linq.Expressions.Expression<Func<decimal>>)(() => ViewModel.Price));
                template.CloseComponent();
            }));
            item.CloseComponent();
        }));
        items.CloseComponent();
    }
}
