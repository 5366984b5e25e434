/*
 * Stores and reads member rows in a SQLite table named CRM_MEMBER through one shared, lazily
 * created instance. Every public method takes an open SQLiteConnection from the caller, builds its
 * SQL with StringBuilder and binds values as named parameters; the repository keeps no connection
 * or transaction of its own, and each command it creates is disposed before the method returns.
 * Reads share one SELECT prefix from getQueryColumn and one row mapper, getItemFromReader, that
 * turns a row into a Customer2. Writes come in single and list forms, the list forms looping over
 * the single ones, and an isFull flag decides whether point and money are written. Every public
 * method except ExistsByNumber is marked Synchronized, so instance calls lock on the shared object
 * and run one at a time. CreateTable has to run before the others on a fresh database.
 */
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class CustomerRepository
{
    /// <summary>
    /// Holds the one shared instance; it stays null until the first GetInstance call and is never
    /// replaced afterwards, because GetInstance assigns it only while it is null.
    /// </summary>
    private static volatile CustomerRepository _instance;

    /// <summary>
    /// Private so that code outside the class can obtain the repository only through GetInstance.
    /// </summary>
    private CustomerRepository()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the CustomerRepository type, so two threads calling
    /// at once cannot both see null and build two objects; the first call creates the instance and
    /// every later call returns that same one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CustomerRepository GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CustomerRepository();
        }

        return _instance;
    }

    /// <summary>
    /// Builds CRM_MEMBER on the given open connection. Because the statement uses CREATE TABLE IF
    /// NOT EXISTS, running it against a database that already has the table changes nothing, so a
    /// column added to getCreateTableSql later never reaches an existing table.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = getCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns the schema text for CRM_MEMBER; CreateTable is its only caller. Date-named columns
    /// are VARCHAR text, so the methods here read and bind them as plain strings.
    /// </summary>
    private StringBuilder getCreateTableSql()
    {
        StringBuilder builder = new StringBuilder("CREATE TABLE IF NOT EXISTS 'CRM_MEMBER' ( ");
        builder.Append(" 'id' BIGINT NOT NULL , ");
        builder.Append(" 'code' VARCHAR(8) NOT NULL , ");
        builder.Append(" 'enable' INTEGER NOT NULL  DEFAULT 1 , ");
        builder.Append(" 'created_date' VARCHAR(20) NOT NULL , ");
        builder.Append(" 'updated_date' VARCHAR(20) NULL , ");
        builder.Append(" 'number' VARCHAR(20) NOT NULL, ");
        builder.Append(" 'uid' VARCHAR(32) NOT NULL , ");
        builder.Append(" 'password' VARCHAR(32) NOT NULL , ");
        // The default of -1 applies only when an insert omits the column; InsertCustomer always
        // supplies it, using EntityBase.ID_NONE when the member has no category.
        builder.Append(" 'customer_category_id' BIGINT NOT NULL DEFAULT -1 , ");
        builder.Append(" 'name' VARCHAR(64) NOT NULL , ");
        builder.Append(" 'birthday' VARCHAR(10) NULL , ");
        builder.Append(" 'tel' VARCHAR(15) NULL , ");
        builder.Append(" 'address' VARCHAR(80) NULL , ");
        builder.Append(" 'qq' VARCHAR(15) NULL , ");
        builder.Append(" 'email' VARCHAR(30) NULL , ");
        // The default of 100 is also the value getItemFromReader falls back to when a stored
        // discount does not parse.
        builder.Append(" 'discount' DECIMAL NOT NULL  DEFAULT 100 , ");
        // point and money default to 0; an insert with isFull false leaves both out, so the new
        // row starts at these defaults.
        builder.Append(" 'point' INTEGER NOT NULL  DEFAULT 0 , ");
        builder.Append(" 'money' DECIMAL NOT NULL DEFAULT 0 , ");
        builder.Append(" 'is_credit' INTEGER NOT NULL  DEFAULT 0 , ");
        builder.Append(" 'join_date' VARCHAR(19) NOT NULL , ");
        builder.Append(" 'expire_date' VARCHAR(19) NULL , ");
        builder.Append(" 'remarks' TEXT NULL , ");
        builder.Append(" 'pass_product_num' INTEGER DEFAULT 0 , ");
        builder.Append(" 'shopping_card_num' INTEGER NULL DEFAULT 0 , ");
        builder.Append(" 'coupon_code_num' INTEGER NULL DEFAULT 0 , ");
        builder.Append(" 'pet_num' INTEGER NULL DEFAULT 0, ");
        builder.Append(" 'controlnum' INTEGER DEFAULT -1  ");
        builder.Append(" )  ");
        return builder;
    }

    /// <summary>
    /// Returns the member whose id equals the argument, or null when no row matches. Only the first
    /// row is mapped; because getQueryColumn left-joins JQL_NUMBER, a member with several
    /// JQL_NUMBER rows yields several result rows and whichever is read first is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Customer2 FindById(long id, SQLiteConnection connection)
    {
        Customer2 result = null;
        StringBuilder builder = getQueryColumn();
        builder.Append(" WHERE CRM_MEMBER.id = @id ");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            SQLiteDataReader reader = cmd.ExecuteReader();
            // Read() returns false on an empty result, which leaves result null for the caller to
            // check.
            if (reader.Read())
            {
                result = getItemFromReader(reader);
            }

            reader.Close();
        }

        return result;
    }

    /// <summary>
    /// 根据账号查找会员
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Customer2 FindByNumber(string number, SQLiteConnection connection)
    {
        // Stays null when no member carries the given number, and that null is what the caller
        // receives.
        Customer2 result = null;
        StringBuilder builder = getQueryColumn();
        builder.Append(" LEFT JOIN JQL_NUMBER AS NUMBER_MATCH ON NUMBER_MATCH.uid = CRM_MEMBER.id ");
        // Matches on the note column of JQL_NUMBER, which getQueryColumn exposes as number, and
        // only among JQL_NUMBER rows whose categoryId is 0; the number is bound as a parameter
        // rather than pasted into the SQL.
        builder.Append(" WHERE JQL_NUMBER.note = @number and JQL_NUMBER.categoryId = 0 ");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@number", number));

            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = getItemFromReader(reader);
            }

            reader.Close();
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Customer2> FindByEnableAndKeyword(int enable, string keyword, SQLiteConnection connection)
    {
        // An empty list, never null, is returned when nothing matches. No ordering or paging is
        // applied, so the whole matching set is loaded into memory.
        List<Customer2> list = new List<Customer2>();
        StringBuilder builder = getQueryColumn();
        // This compares the enable column with the parameter, so only rows with the given enable
        // value match.
        builder.Append(" WHERE CRM_MEMBER.enable = @enable ");
        // A null or empty keyword adds no condition, so every member with the given enable value
        // is returned.
        if (!string.IsNullOrEmpty(keyword))
        {
            builder.Append("AND ( CRM_MEMBER.name like @keyword or CRM_MEMBER.tel like @keyword )");
        }

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            // This test has to mirror the one that added the LIKE clause, so the parameter exists
            // exactly when the SQL names it.
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword is wrapped in % wildcards for a substring match: keyword 138 becomes
                // %138% and matches any tel or name containing 138. The one parameter serves both
                // LIKE tests. A % or _ typed inside the keyword also acts as a wildcard, and
                // SQLite's LIKE ignores case only for ASCII letters.
                cmd.Parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                list.Add(getItemFromReader(reader));
            }

            reader.Close();
        }

        return list;
    }

    /// <summary>
    /// Returns one page of members ordered by code descending, filtered by pagination.Enable and
    /// optionally by category and keyword. The SQL text and the parameter list are built in two
    /// passes that test the same conditions, so each placeholder in the text gets a matching
    /// parameter; a condition changed in one pass needs the same change in the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Customer2> SearchCustomers(FilterOptions pagination, SQLiteConnection connection)
    {
        SQLiteCommand cmd = null;
        List<Customer2> list = new List<Customer2>();
        StringBuilder builder = getQueryColumn();
        builder.Append(" WHERE CRM_MEMBER.enable = @enable ");

        // The value from pagination.EndTicks() acts as the category filter: null, zero or a
        // negative value adds no category condition, and a positive value restricts rows to that
        // customer_category_id.
        long? categoryId = pagination.EndTicks();
        if (categoryId.HasValue)
        {
            categoryId = pagination.EndTicks();
            if (categoryId > 0L)
            {
                builder.Append(" AND CRM_MEMBER.customer_category_id = @categoryId ");
            }
        }

        if (!string.IsNullOrEmpty(pagination.Keyword))
        {
            builder.Append("AND ( CRM_MEMBER.name like @keyword or CRM_MEMBER.tel like @keyword )");
        }

        // SQLite reads LIMIT a, b as offset a and count b, so Offset 20 with PageSize 10 returns
        // the 21st to 30th members in code-descending order. The fragment has no leading space, so
        // whatever is appended before it must end in a space or a closing parenthesis, as the
        // current fragments do.
        builder.Append("order by CRM_MEMBER.code desc limit @offset, @limit");

        // The command is created before the try and disposed in finally, so it is released even
        // when execution or row mapping throws.
        cmd = connection.CreateCommand();
        try
        {
            cmd.CommandText = builder.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@enable", pagination.Enable));
            categoryId = pagination.EndTicks();
            if (categoryId.HasValue)
            {
                categoryId = pagination.EndTicks();
                if (categoryId > 0L)
                {
                    cmd.Parameters.Add(new SQLiteParameter("@categoryId", pagination.EndTicks()));
                }
            }

            if (!string.IsNullOrEmpty(pagination.Keyword))
            {
                cmd.Parameters.Add(new SQLiteParameter("@keyword", "%" + pagination.Keyword + "%"));
            }

            // Offset and PageSize are bound as parameters rather than formatted into the SQL text.
            cmd.Parameters.Add(new SQLiteParameter("@offset", pagination.Offset));
            cmd.Parameters.Add(new SQLiteParameter("@limit", pagination.PageSize));

            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                list.Add(getItemFromReader(reader));
            }

            reader.Close();
        }
        finally
        {
            if (cmd != null)
            {
                cmd.Dispose();
            }
        }

        return list;
    }

    /// <summary>
    /// Counts the members that pass the same enable, category and keyword filters as
    /// SearchCustomers, without paging, and totals their point and money columns into a
    /// PointsAccount.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PointsAccount GetSummary(FilterOptions filter, SQLiteConnection connection)
    {
        SQLiteCommand cmd = null;
        PointsAccount summary = new PointsAccount();
        StringBuilder stringBuilder = new StringBuilder("SELECT count(*) as count, sum(point) as totalpoint, sum(money) as totalmoney from CRM_MEMBER");
        stringBuilder.Append(" WHERE CRM_MEMBER.enable = @enable ");
        // Uses the same EndTicks() greater-than-zero test as SearchCustomers, so the summary
        // covers exactly the rows the paged search walks through; the test is repeated when
        // parameters are added, and the two places must agree.
        if (filter.EndTicks().HasValue && filter.EndTicks() > 0L)
            stringBuilder.Append(" AND CRM_MEMBER.customer_category_id = @categoryId ");
        if (!string.IsNullOrEmpty(filter.Keyword))
            stringBuilder.Append("AND ( CRM_MEMBER.name like @keyword or CRM_MEMBER.tel like @keyword )");
        cmd = connection.CreateCommand();
        try
        {
            cmd.CommandText = stringBuilder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", filter.Enable));
            if (filter.EndTicks().HasValue && filter.EndTicks() > 0L)
                cmd.Parameters.Add(new SQLiteParameter("@categoryId", filter.EndTicks()));
            if (!string.IsNullOrEmpty(filter.Keyword))
                cmd.Parameters.Add(new SQLiteParameter("@keyword", "%" + filter.Keyword + "%"));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // An aggregate query without GROUP BY always returns one row, so this branch runs even
            // when no member matches.
            if (reader.Read())
            {
                // count(*) is never NULL, so int.Parse receives a number; with no matching rows it
                // is 0.
                summary.SetCount(int.Parse(reader["count"].ToString()));
                int totalPoint;
                // sum() over no rows is NULL, which ToString turns into an empty string; TryParse
                // then fails and the total falls back to 0. A point total outside the int range
                // also fails to parse and is reported as 0.
                int point = !int.TryParse(reader["totalpoint"].ToString(), out totalPoint) ? 0 : totalPoint;
                summary.Point = point;
                decimal totalMoney;
                // A NULL money sum, or text that does not parse as a decimal, yields 0M in the
                // same way.
                decimal money = !decimal.TryParse(reader["totalmoney"].ToString(), out totalMoney) ? 0M : totalMoney;
                summary.Money = money;
            }
            reader.Close();
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
        }
        return summary;
    }

    /// <summary>
    /// Builds the SELECT and FROM part shared by FindById, FindByNumber, FindByEnableAndKeyword,
    /// SearchCustomers and LoadById; callers append WHERE and further clauses, so it ends with a
    /// trailing space. Each column is aliased to the name getItemFromReader looks up, so a column
    /// added here needs a matching read there. Both joins are LEFT joins, so a member without a
    /// category or a JQL_NUMBER row still appears, with NULL for the joined values.
    /// </summary>
    private StringBuilder getQueryColumn()
    {
        StringBuilder builder = new StringBuilder("SELECT ");
        // number comes from the note column of JQL_NUMBER, not from the number column of
        // CRM_MEMBER.
        builder.Append("JQL_NUMBER.note as number ,");
        builder.Append("CRM_MEMBER.id as id,");
        builder.Append("CRM_MEMBER.enable as enable,");
        builder.Append("CRM_MEMBER.created_date as created_date,");
        builder.Append("CRM_MEMBER.updated_date as updated_date,");
        builder.Append("CRM_MEMBER.uid as uid,");
        builder.Append("CRM_MEMBER.password as password,");
        builder.Append("CRM_MEMBER.customer_category_id as customer_category_id,");
        builder.Append("CRM_MEMBER.name as name,");
        builder.Append("CRM_MEMBER.birthday as birthday,");
        builder.Append("CRM_MEMBER.tel as tel,");
        builder.Append("CRM_MEMBER.address as address,");
        builder.Append("CRM_MEMBER.qq as qq,");
        builder.Append("CRM_MEMBER.email as email,");
        builder.Append("CRM_MEMBER.discount as discount,");
        builder.Append("CRM_MEMBER.point as point,");
        builder.Append("CRM_MEMBER.money as money,");
        builder.Append("CRM_MEMBER.is_credit as is_credit,");
        builder.Append("CRM_MEMBER.join_date as join_date,");
        builder.Append("CRM_MEMBER.expire_date as expire_date,");
        builder.Append("CRM_MEMBER.remarks as remarks,");
        builder.Append("CRM_MEMBER.pass_product_num as pass_product_num,");
        builder.Append("CRM_MEMBER.shopping_card_num as shopping_card_num,");
        builder.Append("CRM_MEMBER.coupon_code_num as coupon_code_num,");
        builder.Append("CRM_MEMBER.pet_num as pet_num ");
        builder.Append("FROM (CRM_MEMBER left join JQL_CUSTOMER_CATEGORY on CRM_MEMBER.customer_category_id = JQL_CUSTOMER_CATEGORY.id)");
        builder.Append(" Left Join JQL_NUMBER ON CRM_MEMBER.id = JQL_NUMBER.uid ");
        return builder;
    }

    /// <summary>
    /// Maps the current reader row to a Customer2 by column alias. A NULL column comes back as
    /// DBNull, whose ToString is an empty string, so text fields become empty strings rather than
    /// null and numeric fields that fail TryParse take a default. id and enable use Parse instead,
    /// so a row where either is not a number throws FormatException.
    /// </summary>
    private Customer2 getItemFromReader(SQLiteDataReader reader)
    {
        Customer2 item = new Customer2();
        item.Uid = reader["uid"].ToString();
        item.Id = long.Parse(reader["id"].ToString());
        item.Enable = int.Parse(reader["enable"].ToString());
        item.CreatedDate = reader["created_date"].ToString();
        item.UpdatedDate = reader["updated_date"].ToString();
        item.Number = reader["number"].ToString();

        long customer_category_id;
        bool success = long.TryParse(reader["customer_category_id"].ToString(), out customer_category_id);
        // A category id that is NULL or not a number becomes EntityBase.ID_NONE.
        customer_category_id = success ? customer_category_id : EntityBase.ID_NONE;

        // The category object carries only the id from this row; its Name is a fixed literal and
        // its Discount is 100 whatever the category table holds, because no category columns are
        // selected.
        CustomerCategory2 category = new CustomerCategory2()
        {
            Id = customer_category_id,
            Name = "全部",
            Discount = 100
        };
        item.CustomerCategory = category;

        item.Password = reader["password"].ToString();
        item.Name = reader["name"].ToString();
        item.Birthday = reader["birthday"].ToString();
        item.Tel = reader["tel"].ToString();
        item.Address = reader["address"].ToString();
        item.QQ = reader["qq"].ToString();
        item.Email = reader["email"].ToString();

        decimal discount;
        success = decimal.TryParse(reader["discount"].ToString(), out discount);
        item.Discount = success ? discount : 100;

        int point;
        success = int.TryParse(reader["point"].ToString(), out point);
        item.Point = success ? point : 0;

        decimal money;
        success = decimal.TryParse(reader["money"].ToString(), out money);
        item.Money = success ? money : 0;

        int isCredit;
        success = int.TryParse(reader["is_credit"].ToString(), out isCredit);
        // IsCredit is true only when the stored value parses to exactly 1; 0, 2, NULL or text all
        // give false.
        item.IsCredit = (success && isCredit == 1);

        item.JoinDate = reader["join_date"].ToString();
        item.ExpireDate = reader["expire_date"].ToString();
        item.Remarks = reader["remarks"].ToString();

        // The four counters default to 0 when NULL or not a number, the same value as their column
        // defaults.
        int passProductNum;
        success = int.TryParse(reader["pass_product_num"].ToString(), out passProductNum);
        item.PassProductNum = success ? passProductNum : 0;

        int shoppingCardNum;
        success = int.TryParse(reader["shopping_card_num"].ToString(), out shoppingCardNum);
        item.ShoppingCardNum = success ? shoppingCardNum : 0;

        int couponCodeNum;
        success = int.TryParse(reader["coupon_code_num"].ToString(), out couponCodeNum);
        item.CouponCodeNum = success ? couponCodeNum : 0;

        int petNum;
        success = int.TryParse(reader["pet_num"].ToString(), out petNum);
        item.PetNum = success ? petNum : 0;

        return item;
    }

    /// <summary>
    /// Counts the rows with the given id and returns true for one or more; ExecuteScalar yields the
    /// single COUNT value, which is turned into text and parsed back to an int.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM CRM_MEMBER WHERE id = @id");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            var result = cmd.ExecuteScalar();
            return (result != null && int.Parse(result.ToString()) > 0);
        }
    }

    /// <summary>
    /// Reports whether any member's code equals the argument; code is the column that
    /// InsertCustomer and UpdateCustomer fill from Customer2.Number.
    /// </summary>
    public bool ExistsByNumber(string code, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM CRM_MEMBER WHERE code = @code");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@code", code));
            var result = cmd.ExecuteScalar();
            return (result != null && int.Parse(result.ToString()) > 0);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertCustomer(Customer2 member, bool isFull, SQLiteConnection connection)
    {
        StringBuilder builder = this.getInsertSql(isFull);

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@uid", member.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@id", member.Id));
            cmd.Parameters.Add(new SQLiteParameter("@enable", member.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@created_date", member.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", member.UpdatedDate));
            // The code column is filled from member.Number.
            cmd.Parameters.Add(new SQLiteParameter("@code", member.Number));
            cmd.Parameters.Add(new SQLiteParameter("@password", member.Password));

            // A member without a category is stored with EntityBase.ID_NONE.
            long categoryId = member.CustomerCategory == null ? EntityBase.ID_NONE : member.CustomerCategory.Id;
            cmd.Parameters.Add(new SQLiteParameter("@customer_category_id", categoryId));

            cmd.Parameters.Add(new SQLiteParameter("@name", member.Name));
            cmd.Parameters.Add(new SQLiteParameter("@birthday", member.Birthday));
            cmd.Parameters.Add(new SQLiteParameter("@tel", member.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@address", member.Address));
            cmd.Parameters.Add(new SQLiteParameter("@qq", member.QQ));
            cmd.Parameters.Add(new SQLiteParameter("@email", member.Email));
            cmd.Parameters.Add(new SQLiteParameter("@discount", member.Discount));
            if (isFull)
            {
                cmd.Parameters.Add(new SQLiteParameter("@point", member.Point));
                cmd.Parameters.Add(new SQLiteParameter("@money", member.Money));
            }
            // The bool is stored as 1 or 0, the form getItemFromReader reads back as true only for
            // 1.
            cmd.Parameters.Add(new SQLiteParameter("@is_credit", member.IsCredit ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@join_date", member.JoinDate));
            cmd.Parameters.Add(new SQLiteParameter("@expire_date", member.ExpireDate));
            cmd.Parameters.Add(new SQLiteParameter("@remarks", member.Remarks));
            cmd.Parameters.Add(new SQLiteParameter("@pass_product_num", member.PassProductNum));
            cmd.Parameters.Add(new SQLiteParameter("@shopping_card_num", member.ShoppingCardNum));
            cmd.Parameters.Add(new SQLiteParameter("@coupon_code_num", member.CouponCodeNum));
            cmd.Parameters.Add(new SQLiteParameter("@pet_num", member.PetNum));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts each member in list order through InsertCustomer. The Monitor lock is reentrant, so
    /// the nested Synchronized call does not block. No transaction is opened here, so a failure
    /// partway leaves the earlier rows inserted unless the caller wraps the call in one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertCustomers(List<Customer2> members, bool isFull, SQLiteConnection connection)
    {
        foreach (var member in members)
        {
            this.InsertCustomer(member, isFull, connection);
        }
    }

    /// <summary>
    /// Builds the INSERT text; the column list and the VALUES list must keep the same order and
    /// length. With isFull true, point and money follow discount in both lists; with false they are
    /// left out of both.
    /// </summary>
    private StringBuilder getInsertSql(bool isFull)
    {
        StringBuilder result = new StringBuilder
            ("INSERT INTO CRM_MEMBER(uid, id, enable, created_date, updated_date, code, password, customer_category_id, name, birthday, tel, address, qq, email, discount ");
        if (isFull)
        {
            result.Append(", point");
            result.Append(", money");
        }
        result.Append(", is_credit, join_date, expire_date, remarks, pass_product_num, shopping_card_num, coupon_code_num, pet_num) ");

        result.Append("VALUES(@uid, @id, @enable, @created_date, @updated_date, @code, @password, @customer_category_id, @name,");
        result.Append(" @birthday, @tel, @address, @qq, @email, @discount");
        if (isFull)
        {
            result.Append(", @point");
            result.Append(", @money");
        }
        result.Append(", @is_credit, @join_date,");
        result.Append(" @expire_date, @remarks, @pass_product_num, @shopping_card_num, @coupon_code_num, @pet_num)");

        return result;
    }

    /// <summary>
    /// Overwrites every listed column of the row whose id equals member.Id; if no row has that id,
    /// nothing changes and no error is raised. With isFull false, point and money keep their stored
    /// values, so amounts changed by SetPoint or SetMoney are not replaced by values from an older
    /// member object.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateCustomer(Customer2 member, bool isFull, SQLiteConnection connection)
    {
        StringBuilder builder = this.getUpdateSql(isFull);

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@enable", member.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@created_date", member.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", member.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@code", member.Number));
            cmd.Parameters.Add(new SQLiteParameter("@password", member.Password));

            long categoryId = member.CustomerCategory == null ? EntityBase.ID_NONE : member.CustomerCategory.Id;
            cmd.Parameters.Add(new SQLiteParameter("@customer_category_id", categoryId));

            cmd.Parameters.Add(new SQLiteParameter("@name", member.Name));
            cmd.Parameters.Add(new SQLiteParameter("@birthday", member.Birthday));
            cmd.Parameters.Add(new SQLiteParameter("@tel", member.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@address", member.Address));
            cmd.Parameters.Add(new SQLiteParameter("@qq", member.QQ));
            cmd.Parameters.Add(new SQLiteParameter("@email", member.Email));
            cmd.Parameters.Add(new SQLiteParameter("@discount", member.Discount));
            if (isFull)
            {
                cmd.Parameters.Add(new SQLiteParameter("@point", member.Point));
                cmd.Parameters.Add(new SQLiteParameter("@money", member.Money));
            }
            cmd.Parameters.Add(new SQLiteParameter("@is_credit", member.IsCredit ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@join_date", member.JoinDate));
            cmd.Parameters.Add(new SQLiteParameter("@expire_date", member.ExpireDate));
            cmd.Parameters.Add(new SQLiteParameter("@remarks", member.Remarks));
            cmd.Parameters.Add(new SQLiteParameter("@pass_product_num", member.PassProductNum));
            cmd.Parameters.Add(new SQLiteParameter("@shopping_card_num", member.ShoppingCardNum));
            cmd.Parameters.Add(new SQLiteParameter("@coupon_code_num", member.CouponCodeNum));
            cmd.Parameters.Add(new SQLiteParameter("@pet_num", member.PetNum));

            // @id feeds only the WHERE clause; the id column itself is not among the updated
            // columns.
            cmd.Parameters.Add(new SQLiteParameter("@id", member.Id));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Applies UpdateCustomer to each member in order, with the same isFull for all, and opens no
    /// transaction of its own.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateCustomers(List<Customer2> members, bool isFull, SQLiteConnection connection)
    {
        foreach (var member in members)
        {
            UpdateCustomer(member, isFull, connection);
        }
    }

    /// <summary>
    /// Every SET item and the WHERE clause need a matching parameter in UpdateCustomer; point and
    /// money appear only with isFull true. uid is not in the SET list, so an update never changes
    /// it.
    /// </summary>
    private StringBuilder getUpdateSql(bool isFull)
    {
        StringBuilder result = new StringBuilder("UPDATE CRM_MEMBER SET enable = @enable, ");
        result.Append("created_date = @created_date, updated_date = @updated_date, code = @code, password = @password, ");
        result.Append("customer_category_id = @customer_category_id, name = @name, birthday = @birthday, tel = @tel, address = @address, qq = @qq, email = @email, ");
        result.Append("discount = @discount ");
        if (isFull)
        {
            result.Append(", point = @point, money = @money ");
        }
        result.Append(", is_credit = @is_credit, join_date = @join_date, expire_date = @expire_date, remarks = @remarks, ");
        result.Append("pass_product_num = @pass_product_num, shopping_card_num = @shopping_card_num, coupon_code_num = @coupon_code_num, pet_num = @pet_num WHERE id = @id");

        return result;
    }

    /// <summary>
    /// Changes only the enable flag and leaves updated_date as it was; the member then enters or
    /// leaves the results of the reads that filter on enable.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        StringBuilder builder = new StringBuilder("UPDATE CRM_MEMBER set enable = @enable WHERE id = @id");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Removes every row with this id; an id with no row is not an error.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        StringBuilder builder = new StringBuilder("DELETE FROM CRM_MEMBER where id = @id");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes one id at a time through DeleteById; an empty list does nothing, and since no
    /// transaction is opened here, a failure leaves earlier deletions in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        foreach (var id in ids)
        {
            DeleteById(id, connection);
        }
    }

    /// <summary>
    /// Removes all rows but keeps the table, so CreateTable is not needed again afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection connection)
    {
        StringBuilder builder = new StringBuilder("DELETE FROM CRM_MEMBER");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Removes the members whose customer_category_id equals the argument; passing
    /// EntityBase.ID_NONE removes the members that InsertCustomer stored without a category.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByCategoryId(long categoryId, SQLiteConnection connection)
    {
        StringBuilder builder = new StringBuilder("DELETE FROM CRM_MEMBER where customer_category_id = @customer_category_id");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@customer_category_id", categoryId));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs the same query as FindById and likewise returns null when no row has the id.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Customer2 LoadById(long id, SQLiteConnection connection)
    {
        Customer2 result = null;
        StringBuilder builder = getQueryColumn();
        builder.Append(" WHERE CRM_MEMBER.id = @id ");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = builder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = getItemFromReader(reader);
            }

            reader.Close();
        }

        return result;
    }

    /// <summary>
    /// Adds the amount to the stored money column rather than replacing it, so a stored 50 and an
    /// argument of 20 leave 70, and a negative argument lowers the balance. The addition happens in
    /// SQL, so it builds on the value in the table, not on one the caller read earlier.
    /// updated_date is set to whatever DateHelper.FormatToday() returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetPoint(long id, decimal money, SQLiteConnection sqlitePosConnection)
    {
        StringBuilder sqlBuilder = new StringBuilder("UPDATE CRM_MEMBER SET ");
        sqlBuilder.Append("money = money + @money, updated_date = @updated_date WHERE id = @id");

        using (SQLiteCommand cmd = sqlitePosConnection.CreateCommand())
        {
            cmd.CommandText = sqlBuilder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@money", money));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", DateHelper.FormatToday()));
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Replaces money with the given amount instead of adding to it: a stored 50 and an argument of
    /// 20 leave 20. updated_date is set to whatever DateHelper.FormatToday() returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetMoney(long id, decimal money, SQLiteConnection sqlitePosConnection)
    {
        StringBuilder sqlBuilder = new StringBuilder("UPDATE CRM_MEMBER SET ");
        sqlBuilder.Append("money = @money, updated_date = @updated_date WHERE id = @id");

        using (SQLiteCommand cmd = sqlitePosConnection.CreateCommand())
        {
            cmd.CommandText = sqlBuilder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@money", money));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", DateHelper.FormatToday()));
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            cmd.ExecuteNonQuery();
        }
    }
}
